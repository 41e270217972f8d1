/*
 * Runs DBHelper against a live Firebird database. The constructor makes sure the database file
 * exists. One test writes two rows and reads them back through each select helper, and the other
 * checks that a failing statement both throws and leaves a log entry.
 */
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace dalretix.Tests
{
    // DBHelper against the Firebird 3 server that the test script starts on localhost:3050.
    public class DBHelperTests
    {
        private readonly DBHelper db = new DBHelper();

        public DBHelperTests()
        {
            // STUDENT.FDB starts empty: the caller creates it when absent.
            try
            {
                using (FbConnection conn = new FbConnection(db.ConncetionString))
                {
                    conn.Open();
                }
            }
            catch (FbException)
            {
                // This runs on any Firebird error when opening, and creates the database from the
                // same connection string.
                FbConnection.CreateDatabase(db.ConncetionString);
            }
        }

        [Fact]
        public void Operate_AndTheThreeSelects_RunOnTheServer()
        {
            // recreate drops any QUOTE table left by an earlier run, so the counts below start
            // from zero.
            db.Operate("recreate table QUOTE (ID integer, NAME varchar(20))");
            Assert.Equal(1, db.Operate("insert into QUOTE values (1, 'gold')"));
            Assert.Equal(1, db.Operate("insert into QUOTE values (2, 'copper')"));
            // count(*) comes back as a 64-bit integer, hence 2L.
            Assert.Equal(2L, db.SelectScalar("select count(*) from QUOTE"));
            using (FbDataReader reader = db.SelectReader("select NAME from QUOTE order by ID"))
            {
                Assert.True(reader.Read());
                Assert.Equal("gold", reader.GetString(0));
                Assert.True(reader.Read());
                Assert.Equal("copper", reader.GetString(0));
                Assert.False(reader.Read());
            }
            DataTable table = db.FillDataSet("select ID, NAME from QUOTE order by ID").Tables[0];
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("copper", table.Rows[1]["NAME"]);
        }

        [Fact]
        public void Operate_OnAFailingStatement_ThrowsAndLogs()
        {
            string sql = "insert into NO_SUCH_TABLE values (1)";
            // Only log text written after this offset is searched, so entries from other tests
            // cannot satisfy the asserts.
            int logged = WebPageTests.LogText().Length;
            Assert.ThrowsAny<FbException>(() => db.Operate(sql));
            string log = WebPageTests.LogText().Substring(logged);
            Assert.Contains("Operate_增删改_Query_1", log);
            Assert.Contains(sql, log);
        }
    }
}
