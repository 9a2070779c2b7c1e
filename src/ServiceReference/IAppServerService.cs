namespace AppServerClient.ServiceReference
{
    /// <summary>
    /// Interface defining the WCF service contract for the application server.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmCpblaWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IAppServerService
    {
        /// <summary>
        /// Applies database updates (insert, update, delete) on the server.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmCpblaWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Retrieves records from the server.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmCpblaWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Requests data from the server.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmCpblaWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// Gets available provider names.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmCpblaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        /// <summary>
        /// Gets parameters for a specific provider.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_GetParams", ReplyAction="http://kactus/IKNmCpblaWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        /// <summary>
        /// Executes a row request with specific type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmCpblaWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// Executes a command without returning results.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AS_Execute", ReplyAction="http://kactus/IKNmCpblaWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Performs program login authentication.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/ProgramLogin", ReplyAction="http://kactus/IKNmCpblaWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// Executes a generic program command.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/Generic", ReplyAction="http://kactus/IKNmCpblaWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// Gets the server's current date and time.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmCpblaWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        /// <summary>
        /// Updates program exits on the server.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmCpblaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// Finds program paths for an array of programs.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmCpblaWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        /// <summary>
        /// Generates RMT on the server.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/GenerarRMT", ReplyAction="http://kactus/IKNmCpblaWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        /// <summary>
        /// Assigns a company to the current program session.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmCpblaWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// Executes SQL query with specified parameters.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmCpblaWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// Processes a request on the server and returns its result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmCpblaWCF/Procesar", ReplyAction="http://kactus/IKNmCpblaWCF/ProcesarResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
