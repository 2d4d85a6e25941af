-- Stand-in for the RESPOS database's table STOCK_VAT, as the program uses it.
CREATE TABLE STOCK_VAT (Name, VatPerakende, VatToptan);
