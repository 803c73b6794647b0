/*
 * Sets up XPO's global default data layer over one SQLite connection, which the Connection getter
 * creates on first use through SuspiciousMailDataLayer.CreateConnection and then reuses. Configure
 * wraps the provider in WaitCursorWrapper. With AutoCreateOption.None it never creates or alters
 * tables, so the schema must already exist in the database.
 */
using System.Data.SQLite;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
    class ImageAnalyzerDataLayer
    {
        static bool configured = false;
        static SQLiteConnection connection;
        /// <summary>
        /// The connection object used by XPO
        /// </summary>
        public static SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = SuspiciousMailDataLayer.CreateConnection() as SQLiteConnection;
                }
                return connection;
            }

        }
        static void Configure()
        {
            if (configured == false)
            {
                DevExpress.Xpo.DB.IDataStore provider = new SQLiteConnectionProvider(Connection, AutoCreateOption.None);

                //Enable the wait cursor wrapper
                provider = new WaitCursorWrapper(provider);

                XpoDefault.DataLayer = new SimpleDataLayer(provider);
                // Clearing the default session makes XPO build any later default session on the
                // new data layer, not on one bound to an earlier layer.
                XpoDefault.Session = null;
                configured = true;
            }
        }

        internal static void ConfigureSession(Session session)
        {
            Configure();
        }
    }
}
