CREATE TABLE salemode (
  SaleModeID INT NOT NULL PRIMARY KEY,
  SaleModeName VARCHAR(100) NOT NULL,
  Deleted INT NOT NULL DEFAULT 0
);

CREATE TABLE otherincometype (
  IncomeTypeID INT NOT NULL PRIMARY KEY,
  IncomeCode VARCHAR(50) NOT NULL,
  IncomeName VARCHAR(100) NOT NULL,
  DisplayName VARCHAR(100) NOT NULL,
  SaleMode INT NOT NULL DEFAULT 0,
  IncomeAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  AmountOrPercent INT NOT NULL DEFAULT 0,
  CalculateIncludeServiceCharge INT NOT NULL DEFAULT 0,
  NotCalculateWhenOverPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  CalculateProperty VARCHAR(100) NULL,
  IsDefaultIncome INT NOT NULL DEFAULT 0,
  VATType INT NOT NULL DEFAULT 0,
  Activated INT NOT NULL DEFAULT 1,
  Deleted INT NOT NULL DEFAULT 0
);

CREATE TABLE property (
  CurrencyFormat VARCHAR(50) NOT NULL
);

INSERT INTO property (CurrencyFormat) VALUES ('#,##0.00');
