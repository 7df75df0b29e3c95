// Plays the MIDAS client's part, which calls KNmCarHE through COM on Windows.
// Usage: mono Client.exe HOST PORT USER [PROVIDER DATA SQL]
using System;
using KNmCarHEBD;

namespace Client
{
    public static class Program
    {
        /// <summary>
        /// Arguments 0 to 2 (host, port, user) are required, while 3 to 5 are optional and fall
        /// back to a provider name, a delta text and a SQL statement.
        /// </summary>
        public static Int32 Main(String[] args)
        {
            String provider = args.Length > 3 ? args[3] : "Clientes";
            String data = args.Length > 4 ? args[4] : "1,Ana;2,Luis";
            String sql = args.Length > 5 ? args[5] : "SELECT * FROM CLIENTES";

            KNmCarHE server = new KNmCarHE();
            server.Set_Appserver(args[0], args[1]);

            Object loginOut;
            String error;
            Int32 code = server.ProgramLogin(new Object[] { args[2] }, out loginOut, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + error);
            if (code == 1)
                return 1;

            Int32 errorCount;
            Int32 recsOut;
            Object ownerData = null;
            Object param = DBNull.Value;
            server.AS_ApplyUpdates(provider, System.Text.Encoding.UTF8.GetBytes(data), 0, out errorCount, ref ownerData);
            Object records = server.AS_GetRecords(provider, -1, out recsOut, 0, "", ref param, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + System.Text.Encoding.UTF8.GetString((byte[])records));

            Object sqlOut;
            Int32 rows = server.EjecutarSQL(new Object[] { sql }, out sqlOut, out error);
            Console.WriteLine("EjecutarSQL: " + rows + " " + String.Join(",", (Object[])sqlOut) + " " + error);

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.Dispose();
            return 0;
        }
    }
}
