namespace PortalProject.Droid.bibliotecaWS {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSDL_PERGAMUMBinding", Namespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl")]
    public class WSDL_PERGAMUM : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback pesquisaColunaOrdenadaOperationCompleted;
        
        private System.Threading.SendOrPostCallback pesquisaCodigoAcervoOperationCompleted;
        
        private System.Threading.SendOrPostCallback listarTipoObraOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public WSDL_PERGAMUM() {
            this.Url = "https://ti2.elvifen.example:443/pergamum/servidor.php";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event pesquisaColunaOrdenadaCompletedEventHandler pesquisaColunaOrdenadaCompleted;
        
        /// <remarks/>
        public event pesquisaCodigoAcervoCompletedEventHandler pesquisaCodigoAcervoCompleted;
        
        /// <remarks/>
        public event listarTipoObraCompletedEventHandler listarTipoObraCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://ti2.elvifen.example/pergamum/servidor.php?wsdl#pesquisaColunaOrdenada", RequestNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl", ResponseNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("retorno")]
        public string pesquisaColunaOrdenada(string coluna1, string termo1, string ordenacao, string tipo_obra) {
            object[] results = this.Invoke("pesquisaColunaOrdenada", new object[] {
                        coluna1,
                        termo1,
                        ordenacao,
                        tipo_obra});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void pesquisaColunaOrdenadaAsync(string coluna1, string termo1, string ordenacao, string tipo_obra) {
            this.pesquisaColunaOrdenadaAsync(coluna1, termo1, ordenacao, tipo_obra, null);
        }
        
        /// <remarks/>
        public void pesquisaColunaOrdenadaAsync(string coluna1, string termo1, string ordenacao, string tipo_obra, object userState) {
            if ((this.pesquisaColunaOrdenadaOperationCompleted == null)) {
                this.pesquisaColunaOrdenadaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpesquisaColunaOrdenadaOperationCompleted);
            }
            this.InvokeAsync("pesquisaColunaOrdenada", new object[] {
                        coluna1,
                        termo1,
                        ordenacao,
                        tipo_obra}, this.pesquisaColunaOrdenadaOperationCompleted, userState);
        }
        
        private void OnpesquisaColunaOrdenadaOperationCompleted(object arg) {
            if ((this.pesquisaColunaOrdenadaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.pesquisaColunaOrdenadaCompleted(this, new pesquisaColunaOrdenadaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://ti2.elvifen.example/pergamum/servidor.php?wsdl#pesquisaCodigoAcervo", RequestNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl", ResponseNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("retorno")]
        public string pesquisaCodigoAcervo(string codigo_acervo) {
            object[] results = this.Invoke("pesquisaCodigoAcervo", new object[] {
                        codigo_acervo});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void pesquisaCodigoAcervoAsync(string codigo_acervo) {
            this.pesquisaCodigoAcervoAsync(codigo_acervo, null);
        }
        
        /// <remarks/>
        public void pesquisaCodigoAcervoAsync(string codigo_acervo, object userState) {
            if ((this.pesquisaCodigoAcervoOperationCompleted == null)) {
                this.pesquisaCodigoAcervoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpesquisaCodigoAcervoOperationCompleted);
            }
            this.InvokeAsync("pesquisaCodigoAcervo", new object[] {
                        codigo_acervo}, this.pesquisaCodigoAcervoOperationCompleted, userState);
        }
        
        private void OnpesquisaCodigoAcervoOperationCompleted(object arg) {
            if ((this.pesquisaCodigoAcervoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.pesquisaCodigoAcervoCompleted(this, new pesquisaCodigoAcervoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://ti2.elvifen.example/pergamum/servidor.php?wsdl#listarTipoObra", RequestNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl", ResponseNamespace="https://ti2.elvifen.example/pergamum/servidor.php?wsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("retorno")]
        public string listarTipoObra(string token) {
            object[] results = this.Invoke("listarTipoObra", new object[] {
                        token});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void listarTipoObraAsync(string token) {
            this.listarTipoObraAsync(token, null);
        }
        
        /// <remarks/>
        public void listarTipoObraAsync(string token, object userState) {
            if ((this.listarTipoObraOperationCompleted == null)) {
                this.listarTipoObraOperationCompleted = new System.Threading.SendOrPostCallback(this.OnlistarTipoObraOperationCompleted);
            }
            this.InvokeAsync("listarTipoObra", new object[] {
                        token}, this.listarTipoObraOperationCompleted, userState);
        }
        
        private void OnlistarTipoObraOperationCompleted(object arg) {
            if ((this.listarTipoObraCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.listarTipoObraCompleted(this, new listarTipoObraCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    public delegate void pesquisaColunaOrdenadaCompletedEventHandler(object sender, pesquisaColunaOrdenadaCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class pesquisaColunaOrdenadaCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal pesquisaColunaOrdenadaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    public delegate void pesquisaCodigoAcervoCompletedEventHandler(object sender, pesquisaCodigoAcervoCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class pesquisaCodigoAcervoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal pesquisaCodigoAcervoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    public delegate void listarTipoObraCompletedEventHandler(object sender, listarTipoObraCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2053.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class listarTipoObraCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal listarTipoObraCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
