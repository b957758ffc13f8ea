/*
 * Defines the shared serialized header for geocode service requests: credentials, culture,
 * execution options and user profile. Each property setter stores its new value and raises
 * PropertyChanged, so bound UI or other listeners see every replaced value. GeocodeRequest and
 * ReverseGeocodeRequest carry these members through the data contract namespace declared on the
 * class.
 */
namespace emMango.GeoServiceRef {
    
    
    /// <summary>
    /// The KnownType entries let the serializer write and read a GeocodeRequest or
    /// ReverseGeocodeRequest where the declared type is only RequestBase.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestBase", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GeocodeRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ReverseGeocodeRequest))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RequestBase : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// These backing fields are read and written only through the matching DataMember
        /// properties below, which also raise change notifications.
        /// </summary>
        private Microsoft.Phone.Controls.Maps.Credentials CredentialsField;
        
        private string CultureField;
        
        private ExecutionOptions ExecutionOptionsField;
        
        private UserProfile UserProfileField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Microsoft.Phone.Controls.Maps.Credentials Credentials {
            get {
                return this.CredentialsField;
            }
            set {
                // The comparison is by reference, so assigning the same instance again raises
                // nothing, while a different but equal object still raises PropertyChanged.
                if ((object.ReferenceEquals(this.CredentialsField, value) != true)) {
                    this.CredentialsField = value;
                    this.RaisePropertyChanged("Credentials");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Culture {
            get {
                return this.CultureField;
            }
            set {
                // Strings are also compared by reference here, so two separate "en-US" instances
                // count as a change and raise the event.
                if ((object.ReferenceEquals(this.CultureField, value) != true)) {
                    this.CultureField = value;
                    this.RaisePropertyChanged("Culture");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ExecutionOptions ExecutionOptions {
            get {
                return this.ExecutionOptionsField;
            }
            set {
                if ((object.ReferenceEquals(this.ExecutionOptionsField, value) != true)) {
                    this.ExecutionOptionsField = value;
                    this.RaisePropertyChanged("ExecutionOptions");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public UserProfile UserProfile {
            get {
                return this.UserProfileField;
            }
            set {
                if ((object.ReferenceEquals(this.UserProfileField, value) != true)) {
                    this.UserProfileField = value;
                    this.RaisePropertyChanged("UserProfile");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // The handler is copied to a local first, so a listener removed between the null check
            // and the call cannot turn the invocation into a null call.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
