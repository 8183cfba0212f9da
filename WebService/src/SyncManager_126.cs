using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;

namespace WebService
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "SyncManagerBinding_126", Namespace = "http://schema.example.com")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Photo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Patient))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Seance))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(UserUpdate))]
    public class SyncManager_126 : System.Web.Services.Protocols.SoapHttpClientProtocol
    {

        private System.Threading.SendOrPostCallback tpz_updateUserOperationCompleted;

        private System.Threading.SendOrPostCallback tpz_updateApplicationsTiercesOperationCompleted;

        private System.Threading.SendOrPostCallback tpz_setApplicationsTiercesOperationCompleted;

        private System.Threading.SendOrPostCallback tpz_isAuthMonaliOperationCompleted;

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

        private tpz_updateUserCompletedEventHandler tpz_updateUserCompletedEvent;

        private tpz_updateApplicationsTiercesCompletedEventHandler tpz_updateApplicationsTiercesCompletedEvent;

        private tpz_setApplicationsTiercesCompletedEventHandler tpz_setApplicationsTiercesCompletedEvent;

        private tpz_isAuthMonaliCompletedEventHandler tpz_isAuthMonaliCompletedEvent;

        private tpz_askDatamatrixCompletedEventHandler tpz_askDatamatrixCompletedEvent;

        private tpz_getDatamatrixCompletedEventHandler tpz_getDatamatrixCompletedEvent;

        private tpz_validateDatamatrixCompletedEventHandler tpz_validateDatamatrixCompletedEvent;

        private getPermissionCompletedEventHandler getPermissionCompletedEvent;

        private plus1CompletedEventHandler plus1CompletedEvent;

        private tpz_verifierEligibiliteCompletedEventHandler tpz_verifierEligibiliteCompletedEvent;

        private tpz_createUserCompletedEventHandler tpz_createUserCompletedEvent;

        private tpz_changePasswordCompletedEventHandler tpz_changePasswordCompletedEvent;

        private tpz_demarrerSynchroMaestroCompletedEventHandler tpz_demarrerSynchroMaestroCompletedEvent;

        private tpz_getUserUpdateCompletedEventHandler tpz_getUserUpdateCompletedEvent;

        private tpz_getSeanceUpdateCompletedEventHandler tpz_getSeanceUpdateCompletedEvent;

        private tpz_initiateCompletedEventHandler tpz_initiateCompletedEvent;

        private tpz_razDonneesCompletedEventHandler tpz_razDonneesCompletedEvent;

        private tpz_setPatientsCompletedEventHandler tpz_setPatientsCompletedEvent;

        private tpz_setSeancesCompletedEventHandler tpz_setSeancesCompletedEvent;

        private tpz_terminerSynchroMaestroCompletedEventHandler tpz_terminerSynchroMaestroCompletedEvent;

        private tpz_getNewPatientsCompletedEventHandler tpz_getNewPatientsCompletedEvent;

        private tpz_getUpdatePatientsCompletedEventHandler tpz_getUpdatePatientsCompletedEvent;

        private tpz_getDosMedicalCompletedEventHandler tpz_getDosMedicalCompletedEvent;

        private tpz_updatePatientsCompletedEventHandler tpz_updatePatientsCompletedEvent;

        private tpz_accuseReceptionCompletedEventHandler tpz_accuseReceptionCompletedEvent;

        private tpz_voidCompletedEventHandler tpz_voidCompletedEvent;

        public SyncManager_126()
        {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["EndpointURL"];
            if ((urlSetting != null))
            {
                this.Url = urlSetting;
            }
            else
            {
                this.Url = "https://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager";
            }
        }

        public event tpz_updateUserCompletedEventHandler tpz_updateUserCompleted
        {
            add
            {
                tpz_updateUserCompletedEventHandler handler = this.tpz_updateUserCompletedEvent;
                tpz_updateUserCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updateUserCompletedEventHandler handler3 = (tpz_updateUserCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updateUserCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_updateUserCompletedEventHandler handler = this.tpz_updateUserCompletedEvent;
                tpz_updateUserCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updateUserCompletedEventHandler handler3 = (tpz_updateUserCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updateUserCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_updateApplicationsTiercesCompletedEventHandler tpz_updateApplicationsTiercesCompleted
        {
            add
            {
                tpz_updateApplicationsTiercesCompletedEventHandler handler = this.tpz_updateApplicationsTiercesCompletedEvent;
                tpz_updateApplicationsTiercesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updateApplicationsTiercesCompletedEventHandler handler3 = (tpz_updateApplicationsTiercesCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updateApplicationsTiercesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_updateApplicationsTiercesCompletedEventHandler handler = this.tpz_updateApplicationsTiercesCompletedEvent;
                tpz_updateApplicationsTiercesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updateApplicationsTiercesCompletedEventHandler handler3 = (tpz_updateApplicationsTiercesCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updateApplicationsTiercesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_setApplicationsTiercesCompletedEventHandler tpz_setApplicationsTiercesCompleted
        {
            add
            {
                tpz_setApplicationsTiercesCompletedEventHandler handler = this.tpz_setApplicationsTiercesCompletedEvent;
                tpz_setApplicationsTiercesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setApplicationsTiercesCompletedEventHandler handler3 = (tpz_setApplicationsTiercesCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setApplicationsTiercesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_setApplicationsTiercesCompletedEventHandler handler = this.tpz_setApplicationsTiercesCompletedEvent;
                tpz_setApplicationsTiercesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setApplicationsTiercesCompletedEventHandler handler3 = (tpz_setApplicationsTiercesCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setApplicationsTiercesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_isAuthMonaliCompletedEventHandler tpz_isAuthMonaliCompleted
        {
            add
            {
                tpz_isAuthMonaliCompletedEventHandler handler = this.tpz_isAuthMonaliCompletedEvent;
                tpz_isAuthMonaliCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_isAuthMonaliCompletedEventHandler handler3 = (tpz_isAuthMonaliCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_isAuthMonaliCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_isAuthMonaliCompletedEventHandler handler = this.tpz_isAuthMonaliCompletedEvent;
                tpz_isAuthMonaliCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_isAuthMonaliCompletedEventHandler handler3 = (tpz_isAuthMonaliCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_isAuthMonaliCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_askDatamatrixCompletedEventHandler tpz_askDatamatrixCompleted
        {
            add
            {
                tpz_askDatamatrixCompletedEventHandler handler = this.tpz_askDatamatrixCompletedEvent;
                tpz_askDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_askDatamatrixCompletedEventHandler handler3 = (tpz_askDatamatrixCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_askDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_askDatamatrixCompletedEventHandler handler = this.tpz_askDatamatrixCompletedEvent;
                tpz_askDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_askDatamatrixCompletedEventHandler handler3 = (tpz_askDatamatrixCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_askDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getDatamatrixCompletedEventHandler tpz_getDatamatrixCompleted
        {
            add
            {
                tpz_getDatamatrixCompletedEventHandler handler = this.tpz_getDatamatrixCompletedEvent;
                tpz_getDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getDatamatrixCompletedEventHandler handler3 = (tpz_getDatamatrixCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getDatamatrixCompletedEventHandler handler = this.tpz_getDatamatrixCompletedEvent;
                tpz_getDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getDatamatrixCompletedEventHandler handler3 = (tpz_getDatamatrixCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_validateDatamatrixCompletedEventHandler tpz_validateDatamatrixCompleted
        {
            add
            {
                tpz_validateDatamatrixCompletedEventHandler handler = this.tpz_validateDatamatrixCompletedEvent;
                tpz_validateDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_validateDatamatrixCompletedEventHandler handler3 = (tpz_validateDatamatrixCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_validateDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_validateDatamatrixCompletedEventHandler handler = this.tpz_validateDatamatrixCompletedEvent;
                tpz_validateDatamatrixCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_validateDatamatrixCompletedEventHandler handler3 = (tpz_validateDatamatrixCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_validateDatamatrixCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event getPermissionCompletedEventHandler getPermissionCompleted
        {
            add
            {
                getPermissionCompletedEventHandler handler = this.getPermissionCompletedEvent;
                getPermissionCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    getPermissionCompletedEventHandler handler3 = (getPermissionCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getPermissionCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                getPermissionCompletedEventHandler handler = this.getPermissionCompletedEvent;
                getPermissionCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    getPermissionCompletedEventHandler handler3 = (getPermissionCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getPermissionCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event plus1CompletedEventHandler plus1Completed
        {
            add
            {
                plus1CompletedEventHandler handler = this.plus1CompletedEvent;
                plus1CompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    plus1CompletedEventHandler handler3 = (plus1CompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.plus1CompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                plus1CompletedEventHandler handler = this.plus1CompletedEvent;
                plus1CompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    plus1CompletedEventHandler handler3 = (plus1CompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.plus1CompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_verifierEligibiliteCompletedEventHandler tpz_verifierEligibiliteCompleted
        {
            add
            {
                tpz_verifierEligibiliteCompletedEventHandler handler = this.tpz_verifierEligibiliteCompletedEvent;
                tpz_verifierEligibiliteCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_verifierEligibiliteCompletedEventHandler handler3 = (tpz_verifierEligibiliteCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_verifierEligibiliteCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_verifierEligibiliteCompletedEventHandler handler = this.tpz_verifierEligibiliteCompletedEvent;
                tpz_verifierEligibiliteCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_verifierEligibiliteCompletedEventHandler handler3 = (tpz_verifierEligibiliteCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_verifierEligibiliteCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_createUserCompletedEventHandler tpz_createUserCompleted
        {
            add
            {
                tpz_createUserCompletedEventHandler handler = this.tpz_createUserCompletedEvent;
                tpz_createUserCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_createUserCompletedEventHandler handler3 = (tpz_createUserCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_createUserCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_createUserCompletedEventHandler handler = this.tpz_createUserCompletedEvent;
                tpz_createUserCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_createUserCompletedEventHandler handler3 = (tpz_createUserCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_createUserCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_changePasswordCompletedEventHandler tpz_changePasswordCompleted
        {
            add
            {
                tpz_changePasswordCompletedEventHandler handler = this.tpz_changePasswordCompletedEvent;
                tpz_changePasswordCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_changePasswordCompletedEventHandler handler3 = (tpz_changePasswordCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_changePasswordCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_changePasswordCompletedEventHandler handler = this.tpz_changePasswordCompletedEvent;
                tpz_changePasswordCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_changePasswordCompletedEventHandler handler3 = (tpz_changePasswordCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_changePasswordCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_demarrerSynchroMaestroCompletedEventHandler tpz_demarrerSynchroMaestroCompleted
        {
            add
            {
                tpz_demarrerSynchroMaestroCompletedEventHandler handler = this.tpz_demarrerSynchroMaestroCompletedEvent;
                tpz_demarrerSynchroMaestroCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_demarrerSynchroMaestroCompletedEventHandler handler3 = (tpz_demarrerSynchroMaestroCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_demarrerSynchroMaestroCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_demarrerSynchroMaestroCompletedEventHandler handler = this.tpz_demarrerSynchroMaestroCompletedEvent;
                tpz_demarrerSynchroMaestroCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_demarrerSynchroMaestroCompletedEventHandler handler3 = (tpz_demarrerSynchroMaestroCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_demarrerSynchroMaestroCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getUserUpdateCompletedEventHandler tpz_getUserUpdateCompleted
        {
            add
            {
                tpz_getUserUpdateCompletedEventHandler handler = this.tpz_getUserUpdateCompletedEvent;
                tpz_getUserUpdateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getUserUpdateCompletedEventHandler handler3 = (tpz_getUserUpdateCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getUserUpdateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getUserUpdateCompletedEventHandler handler = this.tpz_getUserUpdateCompletedEvent;
                tpz_getUserUpdateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getUserUpdateCompletedEventHandler handler3 = (tpz_getUserUpdateCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getUserUpdateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getSeanceUpdateCompletedEventHandler tpz_getSeanceUpdateCompleted
        {
            add
            {
                tpz_getSeanceUpdateCompletedEventHandler handler = this.tpz_getSeanceUpdateCompletedEvent;
                tpz_getSeanceUpdateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getSeanceUpdateCompletedEventHandler handler3 = (tpz_getSeanceUpdateCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getSeanceUpdateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getSeanceUpdateCompletedEventHandler handler = this.tpz_getSeanceUpdateCompletedEvent;
                tpz_getSeanceUpdateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getSeanceUpdateCompletedEventHandler handler3 = (tpz_getSeanceUpdateCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getSeanceUpdateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_initiateCompletedEventHandler tpz_initiateCompleted
        {
            add
            {
                tpz_initiateCompletedEventHandler handler = this.tpz_initiateCompletedEvent;
                tpz_initiateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_initiateCompletedEventHandler handler3 = (tpz_initiateCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_initiateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_initiateCompletedEventHandler handler = this.tpz_initiateCompletedEvent;
                tpz_initiateCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_initiateCompletedEventHandler handler3 = (tpz_initiateCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_initiateCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_razDonneesCompletedEventHandler tpz_razDonneesCompleted
        {
            add
            {
                tpz_razDonneesCompletedEventHandler handler = this.tpz_razDonneesCompletedEvent;
                tpz_razDonneesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_razDonneesCompletedEventHandler handler3 = (tpz_razDonneesCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_razDonneesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_razDonneesCompletedEventHandler handler = this.tpz_razDonneesCompletedEvent;
                tpz_razDonneesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_razDonneesCompletedEventHandler handler3 = (tpz_razDonneesCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_razDonneesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_setPatientsCompletedEventHandler tpz_setPatientsCompleted
        {
            add
            {
                tpz_setPatientsCompletedEventHandler handler = this.tpz_setPatientsCompletedEvent;
                tpz_setPatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setPatientsCompletedEventHandler handler3 = (tpz_setPatientsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setPatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_setPatientsCompletedEventHandler handler = this.tpz_setPatientsCompletedEvent;
                tpz_setPatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setPatientsCompletedEventHandler handler3 = (tpz_setPatientsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setPatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_setSeancesCompletedEventHandler tpz_setSeancesCompleted
        {
            add
            {
                tpz_setSeancesCompletedEventHandler handler = this.tpz_setSeancesCompletedEvent;
                tpz_setSeancesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setSeancesCompletedEventHandler handler3 = (tpz_setSeancesCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setSeancesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_setSeancesCompletedEventHandler handler = this.tpz_setSeancesCompletedEvent;
                tpz_setSeancesCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_setSeancesCompletedEventHandler handler3 = (tpz_setSeancesCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_setSeancesCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_terminerSynchroMaestroCompletedEventHandler tpz_terminerSynchroMaestroCompleted
        {
            add
            {
                tpz_terminerSynchroMaestroCompletedEventHandler handler = this.tpz_terminerSynchroMaestroCompletedEvent;
                tpz_terminerSynchroMaestroCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_terminerSynchroMaestroCompletedEventHandler handler3 = (tpz_terminerSynchroMaestroCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_terminerSynchroMaestroCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_terminerSynchroMaestroCompletedEventHandler handler = this.tpz_terminerSynchroMaestroCompletedEvent;
                tpz_terminerSynchroMaestroCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_terminerSynchroMaestroCompletedEventHandler handler3 = (tpz_terminerSynchroMaestroCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_terminerSynchroMaestroCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getNewPatientsCompletedEventHandler tpz_getNewPatientsCompleted
        {
            add
            {
                tpz_getNewPatientsCompletedEventHandler handler = this.tpz_getNewPatientsCompletedEvent;
                tpz_getNewPatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getNewPatientsCompletedEventHandler handler3 = (tpz_getNewPatientsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getNewPatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getNewPatientsCompletedEventHandler handler = this.tpz_getNewPatientsCompletedEvent;
                tpz_getNewPatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getNewPatientsCompletedEventHandler handler3 = (tpz_getNewPatientsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getNewPatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getUpdatePatientsCompletedEventHandler tpz_getUpdatePatientsCompleted
        {
            add
            {
                tpz_getUpdatePatientsCompletedEventHandler handler = this.tpz_getUpdatePatientsCompletedEvent;
                tpz_getUpdatePatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getUpdatePatientsCompletedEventHandler handler3 = (tpz_getUpdatePatientsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getUpdatePatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getUpdatePatientsCompletedEventHandler handler = this.tpz_getUpdatePatientsCompletedEvent;
                tpz_getUpdatePatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getUpdatePatientsCompletedEventHandler handler3 = (tpz_getUpdatePatientsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getUpdatePatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_getDosMedicalCompletedEventHandler tpz_getDosMedicalCompleted
        {
            add
            {
                tpz_getDosMedicalCompletedEventHandler handler = this.tpz_getDosMedicalCompletedEvent;
                tpz_getDosMedicalCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getDosMedicalCompletedEventHandler handler3 = (tpz_getDosMedicalCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getDosMedicalCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_getDosMedicalCompletedEventHandler handler = this.tpz_getDosMedicalCompletedEvent;
                tpz_getDosMedicalCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_getDosMedicalCompletedEventHandler handler3 = (tpz_getDosMedicalCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_getDosMedicalCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_updatePatientsCompletedEventHandler tpz_updatePatientsCompleted
        {
            add
            {
                tpz_updatePatientsCompletedEventHandler handler = this.tpz_updatePatientsCompletedEvent;
                tpz_updatePatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updatePatientsCompletedEventHandler handler3 = (tpz_updatePatientsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updatePatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_updatePatientsCompletedEventHandler handler = this.tpz_updatePatientsCompletedEvent;
                tpz_updatePatientsCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_updatePatientsCompletedEventHandler handler3 = (tpz_updatePatientsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_updatePatientsCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_accuseReceptionCompletedEventHandler tpz_accuseReceptionCompleted
        {
            add
            {
                tpz_accuseReceptionCompletedEventHandler handler = this.tpz_accuseReceptionCompletedEvent;
                tpz_accuseReceptionCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_accuseReceptionCompletedEventHandler handler3 = (tpz_accuseReceptionCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_accuseReceptionCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_accuseReceptionCompletedEventHandler handler = this.tpz_accuseReceptionCompletedEvent;
                tpz_accuseReceptionCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_accuseReceptionCompletedEventHandler handler3 = (tpz_accuseReceptionCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_accuseReceptionCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        public event tpz_voidCompletedEventHandler tpz_voidCompleted
        {
            add
            {
                tpz_voidCompletedEventHandler handler = this.tpz_voidCompletedEvent;
                tpz_voidCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_voidCompletedEventHandler handler3 = (tpz_voidCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_voidCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
            remove
            {
                tpz_voidCompletedEventHandler handler = this.tpz_voidCompletedEvent;
                tpz_voidCompletedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    tpz_voidCompletedEventHandler handler3 = (tpz_voidCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.tpz_voidCompletedEvent, handler3, handler2);
                }
                while ((handler != handler2));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_updateUser", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_updateUserReturn")]
        public int tpz_updateUser(int user_id, string mot_de_passe, string num_facturation, string nom, string prenom, string email, string cp_activite, string id_cabinet, string nom_cabinet)
        {
            object[] results = this.Invoke("tpz_updateUser", new object[] {
                        user_id,
                        mot_de_passe,
                        num_facturation,
                        nom,
                        prenom,
                        email,
                        cp_activite,
                        id_cabinet,
                        nom_cabinet});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_updateUser(int user_id, string mot_de_passe, string num_facturation, string nom, string prenom, string email, string cp_activite, string id_cabinet, string nom_cabinet, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_updateUser", new object[] {
                        user_id,
                        mot_de_passe,
                        num_facturation,
                        nom,
                        prenom,
                        email,
                        cp_activite,
                        id_cabinet,
                        nom_cabinet}, callback, asyncState);
        }

        public int Endtpz_updateUser(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_updateUserAsync(int user_id, string mot_de_passe, string num_facturation, string nom, string prenom, string email, string cp_activite, string id_cabinet, string nom_cabinet)
        {
            this.tpz_updateUserAsync(user_id, mot_de_passe, num_facturation, nom, prenom, email, cp_activite, id_cabinet, nom_cabinet, null);
        }

        public void tpz_updateUserAsync(int user_id, string mot_de_passe, string num_facturation, string nom, string prenom, string email, string cp_activite, string id_cabinet, string nom_cabinet, object userState)
        {
            if ((this.tpz_updateUserOperationCompleted == null))
            {
                this.tpz_updateUserOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_updateUserOperationCompleted);
            }
            this.InvokeAsync("tpz_updateUser", new object[] {
                        user_id,
                        mot_de_passe,
                        num_facturation,
                        nom,
                        prenom,
                        email,
                        cp_activite,
                        id_cabinet,
                        nom_cabinet}, this.tpz_updateUserOperationCompleted, userState);
        }

        private void Ontpz_updateUserOperationCompleted(object arg)
        {
            if ((this.tpz_updateUserCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_updateUserCompletedEvent(this, new tpz_updateUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_updateApplicationsTierces", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_updateApplicationsTiercesReturn")]
        public int tpz_updateApplicationsTierces(int user_id, string mot_de_passe, int monali, int athome)
        {
            object[] results = this.Invoke("tpz_updateApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_updateApplicationsTierces(int user_id, string mot_de_passe, int monali, int athome, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_updateApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome}, callback, asyncState);
        }

        public int Endtpz_updateApplicationsTierces(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_updateApplicationsTiercesAsync(int user_id, string mot_de_passe, int monali, int athome)
        {
            this.tpz_updateApplicationsTiercesAsync(user_id, mot_de_passe, monali, athome, null);
        }

        public void tpz_updateApplicationsTiercesAsync(int user_id, string mot_de_passe, int monali, int athome, object userState)
        {
            if ((this.tpz_updateApplicationsTiercesOperationCompleted == null))
            {
                this.tpz_updateApplicationsTiercesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_updateApplicationsTiercesOperationCompleted);
            }
            this.InvokeAsync("tpz_updateApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome}, this.tpz_updateApplicationsTiercesOperationCompleted, userState);
        }

        private void Ontpz_updateApplicationsTiercesOperationCompleted(object arg)
        {
            if ((this.tpz_updateApplicationsTiercesCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_updateApplicationsTiercesCompletedEvent(this, new tpz_updateApplicationsTiercesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_setApplicationsTierces", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_setApplicationsTiercesReturn")]
        public int tpz_setApplicationsTierces(int user_id, string mot_de_passe, int monali, int athome)
        {
            object[] results = this.Invoke("tpz_setApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_setApplicationsTierces(int user_id, string mot_de_passe, int monali, int athome, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_setApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome}, callback, asyncState);
        }

        public int Endtpz_setApplicationsTierces(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_setApplicationsTiercesAsync(int user_id, string mot_de_passe, int monali, int athome)
        {
            this.tpz_setApplicationsTiercesAsync(user_id, mot_de_passe, monali, athome, null);
        }

        public void tpz_setApplicationsTiercesAsync(int user_id, string mot_de_passe, int monali, int athome, object userState)
        {
            if ((this.tpz_setApplicationsTiercesOperationCompleted == null))
            {
                this.tpz_setApplicationsTiercesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_setApplicationsTiercesOperationCompleted);
            }
            this.InvokeAsync("tpz_setApplicationsTierces", new object[] {
                        user_id,
                        mot_de_passe,
                        monali,
                        athome}, this.tpz_setApplicationsTiercesOperationCompleted, userState);
        }

        private void Ontpz_setApplicationsTiercesOperationCompleted(object arg)
        {
            if ((this.tpz_setApplicationsTiercesCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_setApplicationsTiercesCompletedEvent(this, new tpz_setApplicationsTiercesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_isAuthMonali", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_isAuthMonaliReturn")]
        public int tpz_isAuthMonali(string token, string numero_client, int id_adeli, int id_rpps)
        {
            object[] results = this.Invoke("tpz_isAuthMonali", new object[] {
                        token,
                        numero_client,
                        id_adeli,
                        id_rpps});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_isAuthMonali(string token, string numero_client, int id_adeli, int id_rpps, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_isAuthMonali", new object[] {
                        token,
                        numero_client,
                        id_adeli,
                        id_rpps}, callback, asyncState);
        }

        public int Endtpz_isAuthMonali(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_isAuthMonaliAsync(string token, string numero_client, int id_adeli, int id_rpps)
        {
            this.tpz_isAuthMonaliAsync(token, numero_client, id_adeli, id_rpps, null);
        }

        public void tpz_isAuthMonaliAsync(string token, string numero_client, int id_adeli, int id_rpps, object userState)
        {
            if ((this.tpz_isAuthMonaliOperationCompleted == null))
            {
                this.tpz_isAuthMonaliOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_isAuthMonaliOperationCompleted);
            }
            this.InvokeAsync("tpz_isAuthMonali", new object[] {
                        token,
                        numero_client,
                        id_adeli,
                        id_rpps}, this.tpz_isAuthMonaliOperationCompleted, userState);
        }

        private void Ontpz_isAuthMonaliOperationCompleted(object arg)
        {
            if ((this.tpz_isAuthMonaliCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_isAuthMonaliCompletedEvent(this, new tpz_isAuthMonaliCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_askDatamatrix", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_askDatamatrixReturn")]
        public int tpz_askDatamatrix(int user_id, string mot_de_passe, int patient_id_tpz)
        {
            object[] results = this.Invoke("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_askDatamatrix(int user_id, string mot_de_passe, int patient_id_tpz, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz}, callback, asyncState);
        }

        public int Endtpz_askDatamatrix(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_askDatamatrixAsync(int user_id, string mot_de_passe, int patient_id_tpz)
        {
            this.tpz_askDatamatrixAsync(user_id, mot_de_passe, patient_id_tpz, null);
        }

        public void tpz_askDatamatrixAsync(int user_id, string mot_de_passe, int patient_id_tpz, object userState)
        {
            if ((this.tpz_askDatamatrixOperationCompleted == null))
            {
                this.tpz_askDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_askDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_askDatamatrix", new object[] {
                        user_id,
                        mot_de_passe,
                        patient_id_tpz}, this.tpz_askDatamatrixOperationCompleted, userState);
        }

        private void Ontpz_askDatamatrixOperationCompleted(object arg)
        {
            if ((this.tpz_askDatamatrixCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_askDatamatrixCompletedEvent(this, new tpz_askDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getDatamatrix", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("data_matrix")]
        public DataMatrix tpz_getDatamatrix(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe});
            return ((DataMatrix)(results[0]));
        }

        public System.IAsyncResult Begintpz_getDatamatrix(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public DataMatrix Endtpz_getDatamatrix(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((DataMatrix)(results[0]));
        }

        public void tpz_getDatamatrixAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getDatamatrixAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getDatamatrixAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getDatamatrixOperationCompleted == null))
            {
                this.tpz_getDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_getDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getDatamatrixOperationCompleted, userState);
        }

        private void Ontpz_getDatamatrixOperationCompleted(object arg)
        {
            if ((this.tpz_getDatamatrixCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getDatamatrixCompletedEvent(this, new tpz_getDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_validateDatamatrix", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_validateDataMatrixReturn")]
        public int tpz_validateDatamatrix(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_validateDatamatrix(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public int Endtpz_validateDatamatrix(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_validateDatamatrixAsync(int user_id, string mot_de_passe)
        {
            this.tpz_validateDatamatrixAsync(user_id, mot_de_passe, null);
        }

        public void tpz_validateDatamatrixAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_validateDatamatrixOperationCompleted == null))
            {
                this.tpz_validateDatamatrixOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_validateDatamatrixOperationCompleted);
            }
            this.InvokeAsync("tpz_validateDatamatrix", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_validateDatamatrixOperationCompleted, userState);
        }

        private void Ontpz_validateDatamatrixOperationCompleted(object arg)
        {
            if ((this.tpz_validateDatamatrixCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_validateDatamatrixCompletedEvent(this, new tpz_validateDatamatrixCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=getPermission", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("getPermissionReturn")]
        public Permission getPermission(int val)
        {
            object[] results = this.Invoke("getPermission", new object[] {
                        val});
            return ((Permission)(results[0]));
        }

        public System.IAsyncResult BegingetPermission(int val, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("getPermission", new object[] {
                        val}, callback, asyncState);
        }

        public Permission EndgetPermission(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Permission)(results[0]));
        }

        public void getPermissionAsync(int val)
        {
            this.getPermissionAsync(val, null);
        }

        public void getPermissionAsync(int val, object userState)
        {
            if ((this.getPermissionOperationCompleted == null))
            {
                this.getPermissionOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetPermissionOperationCompleted);
            }
            this.InvokeAsync("getPermission", new object[] {
                        val}, this.getPermissionOperationCompleted, userState);
        }

        private void OngetPermissionOperationCompleted(object arg)
        {
            if ((this.getPermissionCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPermissionCompletedEvent(this, new getPermissionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=plus1", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("plus1Return")]
        public int plus1(int val)
        {
            object[] results = this.Invoke("plus1", new object[] {
                        val});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Beginplus1(int val, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("plus1", new object[] {
                        val}, callback, asyncState);
        }

        public int Endplus1(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void plus1Async(int val)
        {
            this.plus1Async(val, null);
        }

        public void plus1Async(int val, object userState)
        {
            if ((this.plus1OperationCompleted == null))
            {
                this.plus1OperationCompleted = new System.Threading.SendOrPostCallback(this.Onplus1OperationCompleted);
            }
            this.InvokeAsync("plus1", new object[] {
                        val}, this.plus1OperationCompleted, userState);
        }

        private void Onplus1OperationCompleted(object arg)
        {
            if ((this.plus1CompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.plus1CompletedEvent(this, new plus1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_verifierEligibilite", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_verifierEligibiliteReturn")]
        public int tpz_verifierEligibilite(string numero_client, string num_licence, string token, int id_adeli, int id_rpps)
        {
            object[] results = this.Invoke("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_verifierEligibilite(string numero_client, string num_licence, string token, int id_adeli, int id_rpps, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps}, callback, asyncState);
        }

        public int Endtpz_verifierEligibilite(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_verifierEligibiliteAsync(string numero_client, string num_licence, string token, int id_adeli, int id_rpps)
        {
            this.tpz_verifierEligibiliteAsync(numero_client, num_licence, token, id_adeli, id_rpps, null);
        }

        public void tpz_verifierEligibiliteAsync(string numero_client, string num_licence, string token, int id_adeli, int id_rpps, object userState)
        {
            if ((this.tpz_verifierEligibiliteOperationCompleted == null))
            {
                this.tpz_verifierEligibiliteOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_verifierEligibiliteOperationCompleted);
            }
            this.InvokeAsync("tpz_verifierEligibilite", new object[] {
                        numero_client,
                        num_licence,
                        token,
                        id_adeli,
                        id_rpps}, this.tpz_verifierEligibiliteOperationCompleted, userState);
        }

        private void Ontpz_verifierEligibiliteOperationCompleted(object arg)
        {
            if ((this.tpz_verifierEligibiliteCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_verifierEligibiliteCompletedEvent(this, new tpz_verifierEligibiliteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_createUser", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_createUserReturn")]
        public int tpz_createUser(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token)
        {
            object[] results = this.Invoke("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_createUser(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token}, callback, asyncState);
        }

        public int Endtpz_createUser(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_createUserAsync(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token)
        {
            this.tpz_createUserAsync(id_adeli, id_rpps, numero_client, mot_de_passe, token, null);
        }

        public void tpz_createUserAsync(int id_adeli, int id_rpps, string numero_client, string mot_de_passe, string token, object userState)
        {
            if ((this.tpz_createUserOperationCompleted == null))
            {
                this.tpz_createUserOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_createUserOperationCompleted);
            }
            this.InvokeAsync("tpz_createUser", new object[] {
                        id_adeli,
                        id_rpps,
                        numero_client,
                        mot_de_passe,
                        token}, this.tpz_createUserOperationCompleted, userState);
        }

        private void Ontpz_createUserOperationCompleted(object arg)
        {
            if ((this.tpz_createUserCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_createUserCompletedEvent(this, new tpz_createUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_changePassword", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_changePasswordReturn")]
        public int tpz_changePassword(int user_id, string old_pwd, string new_pwd, string token)
        {
            object[] results = this.Invoke("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_changePassword(int user_id, string old_pwd, string new_pwd, string token, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token}, callback, asyncState);
        }

        public int Endtpz_changePassword(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_changePasswordAsync(int user_id, string old_pwd, string new_pwd, string token)
        {
            this.tpz_changePasswordAsync(user_id, old_pwd, new_pwd, token, null);
        }

        public void tpz_changePasswordAsync(int user_id, string old_pwd, string new_pwd, string token, object userState)
        {
            if ((this.tpz_changePasswordOperationCompleted == null))
            {
                this.tpz_changePasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_changePasswordOperationCompleted);
            }
            this.InvokeAsync("tpz_changePassword", new object[] {
                        user_id,
                        old_pwd,
                        new_pwd,
                        token}, this.tpz_changePasswordOperationCompleted, userState);
        }

        private void Ontpz_changePasswordOperationCompleted(object arg)
        {
            if ((this.tpz_changePasswordCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_changePasswordCompletedEvent(this, new tpz_changePasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_demarrerSynchroMaestro", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_demarrerSynchroMaestroReturn")]
        public int tpz_demarrerSynchroMaestro(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_demarrerSynchroMaestro(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public int Endtpz_demarrerSynchroMaestro(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_demarrerSynchroMaestroAsync(int user_id, string mot_de_passe)
        {
            this.tpz_demarrerSynchroMaestroAsync(user_id, mot_de_passe, null);
        }

        public void tpz_demarrerSynchroMaestroAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_demarrerSynchroMaestroOperationCompleted == null))
            {
                this.tpz_demarrerSynchroMaestroOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_demarrerSynchroMaestroOperationCompleted);
            }
            this.InvokeAsync("tpz_demarrerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_demarrerSynchroMaestroOperationCompleted, userState);
        }

        private void Ontpz_demarrerSynchroMaestroOperationCompleted(object arg)
        {
            if ((this.tpz_demarrerSynchroMaestroCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_demarrerSynchroMaestroCompletedEvent(this, new tpz_demarrerSynchroMaestroCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getUserUpdate", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getUserUpdateReturn")]
        public UserUpdate[] tpz_getUserUpdate(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe});
            return ((UserUpdate[])(results[0]));
        }

        public System.IAsyncResult Begintpz_getUserUpdate(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public UserUpdate[] Endtpz_getUserUpdate(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((UserUpdate[])(results[0]));
        }

        public void tpz_getUserUpdateAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getUserUpdateAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getUserUpdateAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getUserUpdateOperationCompleted == null))
            {
                this.tpz_getUserUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getUserUpdateOperationCompleted);
            }
            this.InvokeAsync("tpz_getUserUpdate", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getUserUpdateOperationCompleted, userState);
        }

        private void Ontpz_getUserUpdateOperationCompleted(object arg)
        {
            if ((this.tpz_getUserUpdateCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getUserUpdateCompletedEvent(this, new tpz_getUserUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getSeanceUpdate", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getSeanceUpdateReturn")]
        public Seance[] tpz_getSeanceUpdate(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Seance[])(results[0]));
        }

        public System.IAsyncResult Begintpz_getSeanceUpdate(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public Seance[] Endtpz_getSeanceUpdate(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Seance[])(results[0]));
        }

        public void tpz_getSeanceUpdateAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getSeanceUpdateAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getSeanceUpdateAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getSeanceUpdateOperationCompleted == null))
            {
                this.tpz_getSeanceUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getSeanceUpdateOperationCompleted);
            }
            this.InvokeAsync("tpz_getSeanceUpdate", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getSeanceUpdateOperationCompleted, userState);
        }

        private void Ontpz_getSeanceUpdateOperationCompleted(object arg)
        {
            if ((this.tpz_getSeanceUpdateCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getSeanceUpdateCompletedEvent(this, new tpz_getSeanceUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_initiate", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_initiateReturn")]
        public Permission tpz_initiate(int id_adeli, int id_rpps, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe});
            return ((Permission)(results[0]));
        }

        public System.IAsyncResult Begintpz_initiate(int id_adeli, int id_rpps, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe}, callback, asyncState);
        }

        public Permission Endtpz_initiate(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Permission)(results[0]));
        }

        public void tpz_initiateAsync(int id_adeli, int id_rpps, string mot_de_passe)
        {
            this.tpz_initiateAsync(id_adeli, id_rpps, mot_de_passe, null);
        }

        public void tpz_initiateAsync(int id_adeli, int id_rpps, string mot_de_passe, object userState)
        {
            if ((this.tpz_initiateOperationCompleted == null))
            {
                this.tpz_initiateOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_initiateOperationCompleted);
            }
            this.InvokeAsync("tpz_initiate", new object[] {
                        id_adeli,
                        id_rpps,
                        mot_de_passe}, this.tpz_initiateOperationCompleted, userState);
        }

        private void Ontpz_initiateOperationCompleted(object arg)
        {
            if ((this.tpz_initiateCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_initiateCompletedEvent(this, new tpz_initiateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_razDonnees", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_razDonneesReturn")]
        public int tpz_razDonnees(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_razDonnees(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public int Endtpz_razDonnees(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_razDonneesAsync(int user_id, string mot_de_passe)
        {
            this.tpz_razDonneesAsync(user_id, mot_de_passe, null);
        }

        public void tpz_razDonneesAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_razDonneesOperationCompleted == null))
            {
                this.tpz_razDonneesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_razDonneesOperationCompleted);
            }
            this.InvokeAsync("tpz_razDonnees", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_razDonneesOperationCompleted, userState);
        }

        private void Ontpz_razDonneesOperationCompleted(object arg)
        {
            if ((this.tpz_razDonneesCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_razDonneesCompletedEvent(this, new tpz_razDonneesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_setPatients", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_setPatientsReturn")]
        public int tpz_setPatients(int user_id, string mot_de_passe, Patient[] patients)
        {
            object[] results = this.Invoke("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_setPatients(int user_id, string mot_de_passe, Patient[] patients, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients}, callback, asyncState);
        }

        public int Endtpz_setPatients(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_setPatientsAsync(int user_id, string mot_de_passe, Patient[] patients)
        {
            this.tpz_setPatientsAsync(user_id, mot_de_passe, patients, null);
        }

        public void tpz_setPatientsAsync(int user_id, string mot_de_passe, Patient[] patients, object userState)
        {
            if ((this.tpz_setPatientsOperationCompleted == null))
            {
                this.tpz_setPatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_setPatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_setPatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients}, this.tpz_setPatientsOperationCompleted, userState);
        }

        private void Ontpz_setPatientsOperationCompleted(object arg)
        {
            if ((this.tpz_setPatientsCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_setPatientsCompletedEvent(this, new tpz_setPatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_setSeances", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_setSeancesReturn")]
        public int tpz_setSeances(int user_id, string mot_de_passe, Seance[] seances)
        {
            object[] results = this.Invoke("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_setSeances(int user_id, string mot_de_passe, Seance[] seances, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances}, callback, asyncState);
        }

        public int Endtpz_setSeances(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_setSeancesAsync(int user_id, string mot_de_passe, Seance[] seances)
        {
            this.tpz_setSeancesAsync(user_id, mot_de_passe, seances, null);
        }

        public void tpz_setSeancesAsync(int user_id, string mot_de_passe, Seance[] seances, object userState)
        {
            if ((this.tpz_setSeancesOperationCompleted == null))
            {
                this.tpz_setSeancesOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_setSeancesOperationCompleted);
            }
            this.InvokeAsync("tpz_setSeances", new object[] {
                        user_id,
                        mot_de_passe,
                        seances}, this.tpz_setSeancesOperationCompleted, userState);
        }

        private void Ontpz_setSeancesOperationCompleted(object arg)
        {
            if ((this.tpz_setSeancesCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_setSeancesCompletedEvent(this, new tpz_setSeancesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_terminerSynchroMaestro", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_terminerSynchroMaestroReturn")]
        public int tpz_terminerSynchroMaestro(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_terminerSynchroMaestro(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public int Endtpz_terminerSynchroMaestro(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_terminerSynchroMaestroAsync(int user_id, string mot_de_passe)
        {
            this.tpz_terminerSynchroMaestroAsync(user_id, mot_de_passe, null);
        }

        public void tpz_terminerSynchroMaestroAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_terminerSynchroMaestroOperationCompleted == null))
            {
                this.tpz_terminerSynchroMaestroOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_terminerSynchroMaestroOperationCompleted);
            }
            this.InvokeAsync("tpz_terminerSynchroMaestro", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_terminerSynchroMaestroOperationCompleted, userState);
        }

        private void Ontpz_terminerSynchroMaestroOperationCompleted(object arg)
        {
            if ((this.tpz_terminerSynchroMaestroCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_terminerSynchroMaestroCompletedEvent(this, new tpz_terminerSynchroMaestroCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getNewPatients", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getNewPatientsReturn")]
        public Patient[] tpz_getNewPatients(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Patient[])(results[0]));
        }

        public System.IAsyncResult Begintpz_getNewPatients(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public Patient[] Endtpz_getNewPatients(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Patient[])(results[0]));
        }

        public void tpz_getNewPatientsAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getNewPatientsAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getNewPatientsAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getNewPatientsOperationCompleted == null))
            {
                this.tpz_getNewPatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getNewPatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_getNewPatients", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getNewPatientsOperationCompleted, userState);
        }

        private void Ontpz_getNewPatientsOperationCompleted(object arg)
        {
            if ((this.tpz_getNewPatientsCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getNewPatientsCompletedEvent(this, new tpz_getNewPatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getUpdatePatients", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getUpdatePatientsReturn")]
        public Patient[] tpz_getUpdatePatients(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Patient[])(results[0]));
        }

        public System.IAsyncResult Begintpz_getUpdatePatients(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public Patient[] Endtpz_getUpdatePatients(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Patient[])(results[0]));
        }

        public void tpz_getUpdatePatientsAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getUpdatePatientsAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getUpdatePatientsAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getUpdatePatientsOperationCompleted == null))
            {
                this.tpz_getUpdatePatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getUpdatePatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_getUpdatePatients", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getUpdatePatientsOperationCompleted, userState);
        }

        private void Ontpz_getUpdatePatientsOperationCompleted(object arg)
        {
            if ((this.tpz_getUpdatePatientsCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getUpdatePatientsCompletedEvent(this, new tpz_getUpdatePatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_getDosMedical", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_getDosMedicalReturn")]
        public Photo[] tpz_getDosMedical(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe});
            return ((Photo[])(results[0]));
        }

        public System.IAsyncResult Begintpz_getDosMedical(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public Photo[] Endtpz_getDosMedical(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((Photo[])(results[0]));
        }

        public void tpz_getDosMedicalAsync(int user_id, string mot_de_passe)
        {
            this.tpz_getDosMedicalAsync(user_id, mot_de_passe, null);
        }

        public void tpz_getDosMedicalAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_getDosMedicalOperationCompleted == null))
            {
                this.tpz_getDosMedicalOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_getDosMedicalOperationCompleted);
            }
            this.InvokeAsync("tpz_getDosMedical", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_getDosMedicalOperationCompleted, userState);
        }

        private void Ontpz_getDosMedicalOperationCompleted(object arg)
        {
            if ((this.tpz_getDosMedicalCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_getDosMedicalCompletedEvent(this, new tpz_getDosMedicalCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_updatePatients", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_updatePatientsReturn")]
        public int tpz_updatePatients(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz)
        {
            object[] results = this.Invoke("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_updatePatients(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz}, callback, asyncState);
        }

        public int Endtpz_updatePatients(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_updatePatientsAsync(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz)
        {
            this.tpz_updatePatientsAsync(user_id, mot_de_passe, patients_id, patients_id_tpz, null);
        }

        public void tpz_updatePatientsAsync(int user_id, string mot_de_passe, int[] patients_id, int[] patients_id_tpz, object userState)
        {
            if ((this.tpz_updatePatientsOperationCompleted == null))
            {
                this.tpz_updatePatientsOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_updatePatientsOperationCompleted);
            }
            this.InvokeAsync("tpz_updatePatients", new object[] {
                        user_id,
                        mot_de_passe,
                        patients_id,
                        patients_id_tpz}, this.tpz_updatePatientsOperationCompleted, userState);
        }

        private void Ontpz_updatePatientsOperationCompleted(object arg)
        {
            if ((this.tpz_updatePatientsCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_updatePatientsCompletedEvent(this, new tpz_updatePatientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_accuseReception", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        [return: System.Xml.Serialization.SoapElementAttribute("tpz_accuseReceptionReturn")]
        public int tpz_accuseReception(int user_id, string mot_de_passe)
        {
            object[] results = this.Invoke("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe});
            return ((int)(results[0]));
        }

        public System.IAsyncResult Begintpz_accuseReception(int user_id, string mot_de_passe, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe}, callback, asyncState);
        }

        public int Endtpz_accuseReception(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void tpz_accuseReceptionAsync(int user_id, string mot_de_passe)
        {
            this.tpz_accuseReceptionAsync(user_id, mot_de_passe, null);
        }

        public void tpz_accuseReceptionAsync(int user_id, string mot_de_passe, object userState)
        {
            if ((this.tpz_accuseReceptionOperationCompleted == null))
            {
                this.tpz_accuseReceptionOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_accuseReceptionOperationCompleted);
            }
            this.InvokeAsync("tpz_accuseReception", new object[] {
                        user_id,
                        mot_de_passe}, this.tpz_accuseReceptionOperationCompleted, userState);
        }

        private void Ontpz_accuseReceptionOperationCompleted(object arg)
        {
            if ((this.tpz_accuseReceptionCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_accuseReceptionCompletedEvent(this, new tpz_accuseReceptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://mobile.sync.example/1.2.6/Maestro/sync.php?class=SyncManager&m" +
            "ethod=tpz_void", RequestNamespace = "http://schema.example.com", ResponseNamespace = "http://schema.example.com")]
        public void tpz_void()
        {
            this.Invoke("tpz_void", new object[0]);
        }

        public System.IAsyncResult Begintpz_void(System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("tpz_void", new object[0], callback, asyncState);
        }

        public void Endtpz_void(System.IAsyncResult asyncResult)
        {
            this.EndInvoke(asyncResult);
        }

        public void tpz_voidAsync()
        {
            this.tpz_voidAsync(null);
        }

        public void tpz_voidAsync(object userState)
        {
            if ((this.tpz_voidOperationCompleted == null))
            {
                this.tpz_voidOperationCompleted = new System.Threading.SendOrPostCallback(this.Ontpz_voidOperationCompleted);
            }
            this.InvokeAsync("tpz_void", new object[0], this.tpz_voidOperationCompleted, userState);
        }

        private void Ontpz_voidOperationCompleted(object arg)
        {
            if ((this.tpz_voidCompletedEvent != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.tpz_voidCompletedEvent(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
    }
}
