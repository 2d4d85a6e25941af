/*
 * Applies a VAT rate change to the STOCK_VAT table of a database whose connection string is read
 * from an XML config file. Main calls UpdateVat, which sends one fixed UPDATE statement through
 * GetString. GetString loads the config, opens a connection, runs the SQL through a reader and
 * returns the first column of the first row.
 */
using System;
using System.Data.SqlClient;

namespace LanmeVan
{
    class Program
    {
        static void Main(string[] args)
        {
            UpdateVat();
        }

        public static void UpdateVat()
        {
            try
            {
                // Rates 8 and 18 become 10 and 20 in both columns, and ELSE keeps all other rates.
                // In Name, 'KDV %18' becomes 'KDV %20'. In LIKE, '%' is a wildcard, so any Name
                // containing 8 is selected.
                GetString(@"UPDATE STOCK_VAT
                   SET VatPerakende = CASE
                       WHEN VatPerakende = 8 THEN 10
                       WHEN VatPerakende = 18 THEN 20
                       ELSE VatPerakende
                   END,
                   VatToptan = CASE
                       WHEN VatToptan = 8 THEN 10
                       WHEN VatToptan = 18 THEN 20
                       ELSE VatToptan
                   END,
                   Name = REPLACE(REPLACE(Name, '%8', '%10'), '%18', '%20')
                   WHERE VatPerakende IN (8, 18) OR VatToptan IN (8, 18) OR Name LIKE '%8%' OR Name LIKE '%18%';");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string GetString(string sql)
        {
            string DataConnection = "";
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(@"C:\ZENVOFEN\RESPOS\RESPOS.exe.config");
                // Reads the connectionString attribute of the first child of connectionStrings;
                // the ?. operator yields null if that attribute is absent.
                DataConnection = xmlDoc.DocumentElement.SelectSingleNode("connectionStrings").ChildNodes[0].Attributes["connectionString"]?.InnerText;
            }
            catch
            {
                throw;
            }

            string buffer = string.Empty;
            SqlConnection Cnn = new SqlConnection(DataConnection);
            try
            {
                Cnn.Open();
                using (SqlCommand Cmd = new SqlCommand(sql, Cnn))
                {
                    // A timeout of 0 lets the command run without a time limit.
                    Cmd.CommandTimeout = 0;
                    using (SqlDataReader Rdr = Cmd.ExecuteReader())
                    {
                        // An UPDATE returns no rows, so Read is false here and an empty string is
                        // returned.
                        if (Rdr.Read())
                        {
                            buffer = Rdr[0].ToString();
                        }
                    }
                }
            }
            catch (SqlException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Dispose runs even when Open or execution throws, closing the connection.
                if (Cnn != null)
                    Cnn.Dispose();
            }
            return buffer;
        }
    }
}
