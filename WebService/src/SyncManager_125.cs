namespace WebService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SyncManagerBinding_125", Namespace="http://schema.example.com")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(UserUpdate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Photo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Patient))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Seance))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public class SyncManager_125 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback tpz_askDatamatrixOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getDatamatrixOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_validateDatamatrixOperationCompleted;
        
        private System.Threading.SendOrPostCallback getPermissionOperationCompleted;
        
        private System.Threading.SendOrPostCallback plus1OperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_verifierEligibiliteOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_createUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_changePasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_demarrerSynchroMaestroOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getUserUpdateOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getSeanceUpdateOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_initiateOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_razDonneesOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_setPatientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_setSeancesOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_terminerSynchroMaestroOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getNewPatientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getUpdatePatientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_getDosMedicalOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_updatePatientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_accuseReceptionOperationCompleted;
        
        private System.Threading.SendOrPostCallback tpz_voidOperationCompleted;

        public SyncManager_125() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["EndpointURL"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "https://sync-server.example/1.2.5/sync.php?class=SyncManager";
            }
        }
        
        public event tpz_askDatamatrixCompletedEventHandler tpz_askDatamatrixCompleted;
        
        public event tpz_getDatamatrixCompletedEventHandler tpz_getDatamatrixCompleted;
        
        public event tpz_validateDatamatrixCompletedEventHandler tpz_validateDatamatrixCompleted;
        
        public event getPermissionCompletedEventHandler getPermissionCompleted;
        
        public event plus1CompletedEventHandler plus1Completed;
        
        public event tpz_verifierEligibiliteCompletedEventHandler tpz_verifierEligibiliteCompleted;
        
        public event tpz_createUserCompletedEventHandler tpz_createUserCompleted;
        
        public event tpz_changePasswordCompletedEventHandler tpz_changePasswordCompleted;
        
        public event tpz_demarrerSynchroMaestroCompletedEventHandler tpz_demarrerSynchroMaestroCompleted;
        
        public event tpz_getUserUpdateCompletedEventHandler tpz_getUserUpdateCompleted;
        
        public event tpz_getSeanceUpdateCompletedEventHandler tpz_getSeanceUpdateCompleted;
        
        public event tpz_initiateCompletedEventHandler tpz_initiateCompleted;
        
        public event tpz_razDonneesCompletedEventHandler tpz_razDonneesCompleted;
        
        public event tpz_setPatientsCompletedEventHandler tpz_setPatientsCompleted;
        
        public event tpz_setSeancesCompletedEventHandler tpz_setSeancesCompleted;
        
        public event tpz_terminerSynchroMaestroCompletedEventHandler tpz_terminerSynchroMaestroCompleted;
        
        public event tpz_getNewPatientsCompletedEventHandler tpz_getNewPatientsCompleted;
        
        public event tpz_getUpdatePatientsCompletedEventHandler tpz_getUpdatePatientsCompleted;
        
        public event tpz_getDosMedicalCompletedEventHandler tpz_getDosMedicalCompleted;
        
        public event tpz_updatePatientsCompletedEventHandler tpz_updatePatientsCompleted;
        
        public event tpz_accuseReceptionCompletedEventHandler tpz_accuseReceptionCompleted;
        
        public event tpz_voidCompletedEventHandler tpz_voidCompleted;

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_askDatamatrix", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_askDatamatrixReturn")]
        public int tpz_askDatamatrix(int user_id, string mot_de_passe, int patient_id_tpz) {
            object[] results = this.Invoke("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_askDatamatrix(int user_id, string mot_de_passe, int patient_id_tpz, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz}, callback, asyncState);
        }
        
        public int Endtpz_askDatamatrix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_askDatamatrixAsync(int user_id, string mot_de_passe, int patient_id_tpz) {
            this.tpz_askDatamatrixAsync(user_id, mot_de_passe, patient_id_tpz, null);
        }
        
        public void tpz_askDatamatrixAsync(int user_id, string mot_de_passe, int patient_id_tpz, object userState) {
            if ((this.tpz_askDatamatrixOperationCompleted == null)) {
                this.tpz_askDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_askDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz}, this.tpz_askDatamatrixOperationCompleted, userState);
        }
        
        private void Ontpz_askDatamatrixOperationCompleted(object arg) {
            if ((this.tpz_askDatamatrixCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_askDatamatrixCompleted(this, new tpz_askDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getDatamatrix", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("data_matrix")]
        public DataMatrix tpz_getDatamatrix(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe});
            return ((DataMatrix)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getDatamatrix(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public DataMatrix Endtpz_getDatamatrix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataMatrix)(results[0]));
        }
        
        public void tpz_getDatamatrixAsync(int user_id, string mot_de_passe) {
            this.tpz_getDatamatrixAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getDatamatrixAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getDatamatrixOperationCompleted == null)) {
                this.tpz_getDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getDatamatrixOperationCompleted, userState);
        }
        
        private void Ontpz_getDatamatrixOperationCompleted(object arg) {
            if ((this.tpz_getDatamatrixCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getDatamatrixCompleted(this, new tpz_getDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_validateDatamatrix", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_validateDataMatrixReturn")]
        public int tpz_validateDatamatrix(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_validateDatamatrix(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public int Endtpz_validateDatamatrix(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_validateDatamatrixAsync(int user_id, string mot_de_passe) {
            this.tpz_validateDatamatrixAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_validateDatamatrixAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_validateDatamatrixOperationCompleted == null)) {
                this.tpz_validateDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_validateDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_validateDatamatrixOperationCompleted, userState);
        }
        
        private void Ontpz_validateDatamatrixOperationCompleted(object arg) {
            if ((this.tpz_validateDatamatrixCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_validateDatamatrixCompleted(this, new tpz_validateDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=getPermission", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("getPermissionReturn")]
        public Permission getPermission(int val) {
            object[] results = this.Invoke("getPermission", new object[] {
                        val});
            return ((Permission)(results[0]));
        }
        
        public System.IAsyncResult BegingetPermission(int val, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getPermission", new object[] {
                        val}, callback, asyncState);
        }
        
        public Permission EndgetPermission(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Permission)(results[0]));
        }
        
        public void getPermissionAsync(int val) {
            this.getPermissionAsync(val, null);
        }
        
        public void getPermissionAsync(int val, object userState) {
            if ((this.getPermissionOperationCompleted == null)) {
                this.getPermissionOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetPermissionOperationCompleted);
            }
            this.InvokeAsync("getPermission", new object[] {
                        val}, this.getPermissionOperationCompleted, userState);
        }
        
        private void OngetPermissionOperationCompleted(object arg) {
            if ((this.getPermissionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPermissionCompleted(this, new getPermissionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=plus1", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("plus1Return")]
        public int plus1(int val) {
            object[] results = this.Invoke("plus1", new object[] {
                        val});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Beginplus1(int val, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("plus1", new object[] {
                        val}, callback, asyncState);
        }
        
        public int Endplus1(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void plus1Async(int val) {
            this.plus1Async(val, null);
        }
        
        public void plus1Async(int val, object userState) {
            if ((this.plus1OperationCompleted == null)) {
                this.plus1OperationCompleted = new System.Threading.SendOrPostCallback(this.Onplus1OperationCompleted);
            }
            this.InvokeAsync("plus1", new object[] {
                        val}, this.plus1OperationCompleted, userState);
        }
        
        private void Onplus1OperationCompleted(object arg) {
            if ((this.plus1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.plus1Completed(this, new plus1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_verifierEligibilite", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_verifierEligibiliteReturn")]
        public int tpz_verifierEligibilite(string numero_client, string num_licence, string token, int id_adeli, int id_rpps) {
            object[] results = this.Invoke("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_verifierEligibilite(string numero_client, string num_licence, string token, int id_adeli, int id_rpps, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps}, callback, asyncState);
        }
        
        public int Endtpz_verifierEligibilite(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_verifierEligibiliteAsync(string numero_client, string num_licence, string token, int id_adeli, int id_rpps) {
            this.tpz_verifierEligibiliteAsync(numero_client, num_licence, token, id_adeli, id_rpps, null);
        }
        
        public void tpz_verifierEligibiliteAsync(string numero_client, string num_licence, string token, int id_adeli, int id_rpps, object userState) {
            if ((this.tpz_verifierEligibiliteOperationCompleted == null)) {
                this.tpz_verifierEligibiliteOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_verifierEligibiliteOperationCompleted);
            }
            this.InvokeAsync("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps}, this.tpz_verifierEligibiliteOperationCompleted, userState);
        }
        
        private void Ontpz_verifierEligibiliteOperationCompleted(object arg) {
            if ((this.tpz_verifierEligibiliteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_verifierEligibiliteCompleted(this, new tpz_verifierEligibiliteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_createUser", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_createUserReturn")]
        public int tpz_createUser(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token) {
            object[] results = this.Invoke("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_createUser(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token}, callback, asyncState);
        }
        
        public int Endtpz_createUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_createUserAsync(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token) {
            this.tpz_createUserAsync(id_adeli, id_rpps, numero_client, mot_de_passe, token, null);
        }
        
        public void tpz_createUserAsync(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token, object userState) {
            if ((this.tpz_createUserOperationCompleted == null)) {
                this.tpz_createUserOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_createUserOperationCompleted);
            }
            this.InvokeAsync("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token}, this.tpz_createUserOperationCompleted, userState);
        }
        
        private void Ontpz_createUserOperationCompleted(object arg) {
            if ((this.tpz_createUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_createUserCompleted(this, new tpz_createUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_changePassword", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_changePasswordReturn")]
        public int tpz_changePassword(int user_id, string old_pwd, string new_pwd, string token) {
            object[] results = this.Invoke("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_changePassword(int user_id, string old_pwd, string new_pwd, string token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token}, callback, asyncState);
        }
        
        public int Endtpz_changePassword(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_changePasswordAsync(int user_id, string old_pwd, string new_pwd, string token) {
            this.tpz_changePasswordAsync(user_id, old_pwd, new_pwd, token, null);
        }
        
        public void tpz_changePasswordAsync(int user_id, string old_pwd, string new_pwd, string token, object userState) {
            if ((this.tpz_changePasswordOperationCompleted == null)) {
                this.tpz_changePasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_changePasswordOperationCompleted);
            }
            this.InvokeAsync("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token}, this.tpz_changePasswordOperationCompleted, userState);
        }
        
        private void Ontpz_changePasswordOperationCompleted(object arg) {
            if ((this.tpz_changePasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_changePasswordCompleted(this, new tpz_changePasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_demarrerSynchroMaestro", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_demarrerSynchroMaestroReturn")]
        public int tpz_demarrerSynchroMaestro(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_demarrerSynchroMaestro(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public int Endtpz_demarrerSynchroMaestro(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_demarrerSynchroMaestroAsync(int user_id, string mot_de_passe) {
            this.tpz_demarrerSynchroMaestroAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_demarrerSynchroMaestroAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_demarrerSynchroMaestroOperationCompleted == null)) {
                this.tpz_demarrerSynchroMaestroOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_demarrerSynchroMaestroOperationCompleted);
            }
            this.InvokeAsync("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_demarrerSynchroMaestroOperationCompleted, userState);
        }
        
        private void Ontpz_demarrerSynchroMaestroOperationCompleted(object arg) {
            if ((this.tpz_demarrerSynchroMaestroCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_demarrerSynchroMaestroCompleted(this, new tpz_demarrerSynchroMaestroCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getUserUpdate", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getUserUpdateReturn")]
        public UserUpdate[] tpz_getUserUpdate(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe});
            return ((UserUpdate[])(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getUserUpdate(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public UserUpdate[] Endtpz_getUserUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserUpdate[])(results[0]));
        }
        
        public void tpz_getUserUpdateAsync(int user_id, string mot_de_passe) {
            this.tpz_getUserUpdateAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getUserUpdateAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getUserUpdateOperationCompleted == null)) {
                this.tpz_getUserUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getUserUpdateOperationCompleted);
            }
            this.InvokeAsync("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getUserUpdateOperationCompleted, userState);
        }
        
        private void Ontpz_getUserUpdateOperationCompleted(object arg) {
            if ((this.tpz_getUserUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getUserUpdateCompleted(this, new tpz_getUserUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getSeanceUpdate", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getSeanceUpdateReturn")]
        public Seance[] tpz_getSeanceUpdate(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Seance[])(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getSeanceUpdate(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public Seance[] Endtpz_getSeanceUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Seance[])(results[0]));
        }
        
        public void tpz_getSeanceUpdateAsync(int user_id, string mot_de_passe) {
            this.tpz_getSeanceUpdateAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getSeanceUpdateAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getSeanceUpdateOperationCompleted == null)) {
                this.tpz_getSeanceUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getSeanceUpdateOperationCompleted);
            }
            this.InvokeAsync("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getSeanceUpdateOperationCompleted, userState);
        }
        
        private void Ontpz_getSeanceUpdateOperationCompleted(object arg) {
            if ((this.tpz_getSeanceUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getSeanceUpdateCompleted(this, new tpz_getSeanceUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_initiate", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_initiateReturn")]
        public Permission tpz_initiate(int id_adeli, int id_rpps, string mot_de_passe) {
            object[] results = this.Invoke("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe});
            return ((Permission)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_initiate(int id_adeli, int id_rpps, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe}, callback, asyncState);
        }
        
        public Permission Endtpz_initiate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Permission)(results[0]));
        }
        
        public void tpz_initiateAsync(int id_adeli, int id_rpps, string mot_de_passe) {
            this.tpz_initiateAsync(id_adeli, id_rpps, mot_de_passe, null);
        }
        
        public void tpz_initiateAsync(int id_adeli, int id_rpps, string mot_de_passe, object userState) {
            if ((this.tpz_initiateOperationCompleted == null)) {
                this.tpz_initiateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_initiateOperationCompleted);
            }
            this.InvokeAsync("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe}, this.tpz_initiateOperationCompleted, userState);
        }
        
        private void Ontpz_initiateOperationCompleted(object arg) {
            if ((this.tpz_initiateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_initiateCompleted(this, new tpz_initiateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_razDonnees", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_razDonneesReturn")]
        public int tpz_razDonnees(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_razDonnees(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public int Endtpz_razDonnees(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_razDonneesAsync(int user_id, string mot_de_passe) {
            this.tpz_razDonneesAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_razDonneesAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_razDonneesOperationCompleted == null)) {
                this.tpz_razDonneesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_razDonneesOperationCompleted);
            }
            this.InvokeAsync("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_razDonneesOperationCompleted, userState);
        }
        
        private void Ontpz_razDonneesOperationCompleted(object arg) {
            if ((this.tpz_razDonneesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_razDonneesCompleted(this, new tpz_razDonneesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_setPatients", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_setPatientsReturn")]
        public int tpz_setPatients(int user_id, string mot_de_passe, Patient[] patients) {
            object[] results = this.Invoke("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_setPatients(int user_id, string mot_de_passe, Patient[] patients, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients}, callback, asyncState);
        }
        
        public int Endtpz_setPatients(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_setPatientsAsync(int user_id, string mot_de_passe, Patient[] patients) {
            this.tpz_setPatientsAsync(user_id, mot_de_passe, patients, null);
        }
        
        public void tpz_setPatientsAsync(int user_id, string mot_de_passe, Patient[] patients, object userState) {
            if ((this.tpz_setPatientsOperationCompleted == null)) {
                this.tpz_setPatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_setPatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients}, this.tpz_setPatientsOperationCompleted, userState);
        }
        
        private void Ontpz_setPatientsOperationCompleted(object arg) {
            if ((this.tpz_setPatientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_setPatientsCompleted(this, new tpz_setPatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_setSeances", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_setSeancesReturn")]
        public int tpz_setSeances(int user_id, string mot_de_passe, Seance[] seances) {
            object[] results = this.Invoke("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_setSeances(int user_id, string mot_de_passe, Seance[] seances, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances}, callback, asyncState);
        }
        
        public int Endtpz_setSeances(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_setSeancesAsync(int user_id, string mot_de_passe, Seance[] seances) {
            this.tpz_setSeancesAsync(user_id, mot_de_passe, seances, null);
        }
        
        public void tpz_setSeancesAsync(int user_id, string mot_de_passe, Seance[] seances, object userState) {
            if ((this.tpz_setSeancesOperationCompleted == null)) {
                this.tpz_setSeancesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_setSeancesOperationCompleted);
            }
            this.InvokeAsync("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances}, this.tpz_setSeancesOperationCompleted, userState);
        }
        
        private void Ontpz_setSeancesOperationCompleted(object arg) {
            if ((this.tpz_setSeancesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_setSeancesCompleted(this, new tpz_setSeancesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_terminerSynchroMaestro", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_terminerSynchroMaestroReturn")]
        public int tpz_terminerSynchroMaestro(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_terminerSynchroMaestro(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public int Endtpz_terminerSynchroMaestro(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_terminerSynchroMaestroAsync(int user_id, string mot_de_passe) {
            this.tpz_terminerSynchroMaestroAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_terminerSynchroMaestroAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_terminerSynchroMaestroOperationCompleted == null)) {
                this.tpz_terminerSynchroMaestroOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_terminerSynchroMaestroOperationCompleted);
            }
            this.InvokeAsync("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_terminerSynchroMaestroOperationCompleted, userState);
        }
        
        private void Ontpz_terminerSynchroMaestroOperationCompleted(object arg) {
            if ((this.tpz_terminerSynchroMaestroCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_terminerSynchroMaestroCompleted(this, new tpz_terminerSynchroMaestroCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getNewPatients", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getNewPatientsReturn")]
        public Patient[] tpz_getNewPatients(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Patient[])(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getNewPatients(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public Patient[] Endtpz_getNewPatients(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Patient[])(results[0]));
        }
        
        public void tpz_getNewPatientsAsync(int user_id, string mot_de_passe) {
            this.tpz_getNewPatientsAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getNewPatientsAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getNewPatientsOperationCompleted == null)) {
                this.tpz_getNewPatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getNewPatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getNewPatientsOperationCompleted, userState);
        }
        
        private void Ontpz_getNewPatientsOperationCompleted(object arg) {
            if ((this.tpz_getNewPatientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getNewPatientsCompleted(this, new tpz_getNewPatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getUpdatePatients", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getUpdatePatientsReturn")]
        public Patient[] tpz_getUpdatePatients(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Patient[])(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getUpdatePatients(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public Patient[] Endtpz_getUpdatePatients(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Patient[])(results[0]));
        }
        
        public void tpz_getUpdatePatientsAsync(int user_id, string mot_de_passe) {
            this.tpz_getUpdatePatientsAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getUpdatePatientsAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getUpdatePatientsOperationCompleted == null)) {
                this.tpz_getUpdatePatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getUpdatePatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getUpdatePatientsOperationCompleted, userState);
        }
        
        private void Ontpz_getUpdatePatientsOperationCompleted(object arg) {
            if ((this.tpz_getUpdatePatientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getUpdatePatientsCompleted(this, new tpz_getUpdatePatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_getDosMedical", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getDosMedicalReturn")]
        public Photo[] tpz_getDosMedical(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Photo[])(results[0]));
        }
        
        public System.IAsyncResult Begintpz_getDosMedical(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public Photo[] Endtpz_getDosMedical(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Photo[])(results[0]));
        }
        
        public void tpz_getDosMedicalAsync(int user_id, string mot_de_passe) {
            this.tpz_getDosMedicalAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_getDosMedicalAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_getDosMedicalOperationCompleted == null)) {
                this.tpz_getDosMedicalOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getDosMedicalOperationCompleted);
            }
            this.InvokeAsync("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getDosMedicalOperationCompleted, userState);
        }
        
        private void Ontpz_getDosMedicalOperationCompleted(object arg) {
            if ((this.tpz_getDosMedicalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getDosMedicalCompleted(this, new tpz_getDosMedicalCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_updatePatients", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_updatePatientsReturn")]
        public int tpz_updatePatients(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz) {
            object[] results = this.Invoke("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_updatePatients(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz}, callback, asyncState);
        }
        
        public int Endtpz_updatePatients(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_updatePatientsAsync(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz) {
            this.tpz_updatePatientsAsync(user_id, mot_de_passe, patients_id, patients_id_tpz, null);
        }
        
        public void tpz_updatePatientsAsync(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz, object userState) {
            if ((this.tpz_updatePatientsOperationCompleted == null)) {
                this.tpz_updatePatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_updatePatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz}, this.tpz_updatePatientsOperationCompleted, userState);
        }
        
        private void Ontpz_updatePatientsOperationCompleted(object arg) {
            if ((this.tpz_updatePatientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_updatePatientsCompleted(this, new tpz_updatePatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_accuseReception", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_accuseReceptionReturn")]
        public int tpz_accuseReception(int user_id, string mot_de_passe) {
            object[] results = this.Invoke("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintpz_accuseReception(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }
        
        public int Endtpz_accuseReception(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void tpz_accuseReceptionAsync(int user_id, string mot_de_passe) {
            this.tpz_accuseReceptionAsync(user_id, mot_de_passe, null);
        }
        
        public void tpz_accuseReceptionAsync(int user_id, string mot_de_passe, object userState) {
            if ((this.tpz_accuseReceptionOperationCompleted == null)) {
                this.tpz_accuseReceptionOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_accuseReceptionOperationCompleted);
            }
            this.InvokeAsync("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_accuseReceptionOperationCompleted, userState);
        }
        
        private void Ontpz_accuseReceptionOperationCompleted(object arg) {
            if ((this.tpz_accuseReceptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_accuseReceptionCompleted(this, new tpz_accuseReceptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://sync-server.example/1.2.5/sync.php?class=SyncManager&method=tpz_void", RequestNamespace="http://schema.example.com", ResponseNamespace="http://schema.example.com")]
        public void tpz_void() {
            this.Invoke("tpz_void", new object[0]);
        }
        
        public System.IAsyncResult Begintpz_void(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("tpz_void", new object[0], callback, asyncState);
        }
        
        public void Endtpz_void(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void tpz_voidAsync() {
            this.tpz_voidAsync(null);
        }
        
        public void tpz_voidAsync(object userState) {
            if ((this.tpz_voidOperationCompleted == null)) {
                this.tpz_voidOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_voidOperationCompleted);
            }
            this.InvokeAsync("tpz_void", new object[0], this.tpz_voidOperationCompleted, userState);
        }
        
        private void Ontpz_voidOperationCompleted(object arg) {
            if ((this.tpz_voidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_voidCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
