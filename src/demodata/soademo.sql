-- 订单数据库的结构：demodata/soademo.mdb 不存在时由此建立
create table OrderMaster(
	ID integer primary key autoincrement,
	OrderNum varchar(50),
	OrderDate datetime,
	CustName varchar(100),
	CustDistrict varchar(100),
	MakerName varchar(50),
	SalesName varchar(50),
	Amount double
);
create table OrderDetail(
	ID integer primary key autoincrement,
	OrderID integer,
	ProductCode varchar(50),
	ProductName varchar(100),
	ProductType varchar(50),
	Unit varchar(20),
	Quantity double,
	Price double
);
