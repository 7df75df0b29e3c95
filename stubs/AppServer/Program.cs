// Stand-in for the application server, a host that can't be had here. It serves the contract
// IKNmCarHEWCF on net.tcp://localhost:PORT/IKNmCarHEWCF, one instance per session, keeps what a
// session sends and answers from it. It prints a line when it listens and a line for each call.
// Start: mono AppServer.exe PORT
using System;
using System.Collections.Generic;
using KNmCarHEBD.ServiceReference;

namespace AppServer
{
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmCarHEService : IKNmCarHEWCF
    {
        private String user;
        private Object[] company;
        private readonly Dictionary<String, Object> data = new Dictionary<String, Object>();
        private readonly Dictionary<String, String> commands = new Dictionary<String, String>();

        public static System.ServiceModel.ServiceHost Open(Int32 port)
        {
            System.ServiceModel.ServiceHost host = new System.ServiceModel.ServiceHost(typeof(KNmCarHEService));
            host.AddServiceEndpoint(typeof(IKNmCarHEWCF), new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmCarHEWCF");
            host.Open();
            return host;
        }

        public static void Main(String[] args)
        {
            Open(Int32.Parse(args[0]));
            Console.WriteLine("Listening on net.tcp://localhost:" + args[0] + "/IKNmCarHEWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private static String Text(Object value)
        {
            if (value is byte[])
                return System.Text.Encoding.UTF8.GetString((byte[])value);
            if (value is Object[])
                return String.Join(",", (Object[])value);
            return Convert.ToString(value);
        }

        // Logs the call, and faults it while the session has no login.
        private void Take(String operation, Object argument)
        {
            Console.WriteLine(operation + " " + Text(argument));
            if (user == null)
                throw new System.ServiceModel.FaultException("Sesión sin ingreso, ejecute ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            String name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            Console.WriteLine("ProgramLogin " + name);
            if (name == "")
            {
                pDataOUT = null;
                pStError = "Usuario no informado";
                return 1;
            }
            user = name;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Take("AS_ApplyUpdates", ProviderName);
            data[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Take("AS_GetRecords", ProviderName);
            Object kept;
            data.TryGetValue(ProviderName, out kept);
            RecsOut = kept == null ? 0 : 1;
            return kept;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Take("AS_DataRequest", ProviderName);
            return Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Take("AS_GetProviderNames", "");
            return String.Join(",", data.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Take("AS_GetParams", ProviderName);
            String command;
            commands.TryGetValue(ProviderName, out command);
            return command;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Take("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Take("AS_Execute", CommandText);
            commands[ProviderName] = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Take("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Take("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Take("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Take("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = "programas/" + pArrPrograma[i] + ".exe";
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Take("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Take("AsignaEmpresa", pDataIN);
            company = pDataIN;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Take("EjecutarSQL", pDataIN);
            pStError = "";
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Take("Procesar", pDataIn);
            pStError = "";
            pDataOut = pDataIn;
            return pDataIn.Length;
        }
    }
}
