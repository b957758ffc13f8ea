/*
 * Defines the SOAP contracts and the WCF client for a reverse-geocode call. A
 * ReverseGeocodeRequest carries a Location into ReverseGeocodeAsync. ClientBase.InvokeAsync then
 * runs OnBeginReverseGeocode and OnEndReverseGeocode against the channel and posts
 * OnReverseGeocodeCompleted. That method raises ReverseGeocodeCompleted, whose Result is a
 * GeocodeResponse listing GeocodeResult entries with their address strings. The client's
 * constructor reads the binding and address of the named endpoint from the
 * ServiceReferences.ClientConfig resource embedded in the assembly. Property setters here raise
 * PropertyChanged only when given a different reference.
 */
namespace emMango.GeoServiceRef {
    
    
    /// <summary>
    /// Declares no data members of its own, so on the wire it carries only what RequestBase
    /// serializes, under the geocode namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocodeRequest", Namespace="http://dev.virtualearth.net/webservices/v1/geocode")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GeocodeRequest : emMango.GeoServiceRef.RequestBase {
    }
    
    /// <summary>
    /// The argument of IGeocodeService's one operation; change notification goes through
    /// RaisePropertyChanged inherited from RequestBase.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ReverseGeocodeRequest", Namespace="http://dev.virtualearth.net/webservices/v1/geocode")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ReverseGeocodeRequest : emMango.GeoServiceRef.RequestBase {
        
        private Microsoft.Phone.Controls.Maps.Platform.Location LocationField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Microsoft.Phone.Controls.Maps.Platform.Location Location {
            get {
                return this.LocationField;
            }
            set {
                // Compares references, not coordinates: assigning a new Location with the same
                // latitude and longitude still raises PropertyChanged, while assigning the same
                // instance again raises nothing.
                if ((object.ReferenceEquals(this.LocationField, value) != true)) {
                    this.LocationField = value;
                    this.RaisePropertyChanged("Location");
                }
            }
        }
    }
    
    /// <summary>
    /// Has no data members, so it serializes as an empty element in the common namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ExecutionOptions", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExecutionOptions : object {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="UserProfile", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UserProfile : object {
    }
    
    /// <summary>
    /// EndReverseGeocode returns this type, and ReverseGeocodeCompletedEventArgs.Result casts to
    /// it. Its Results element is in the geocode namespace, while each GeocodeResult inside uses
    /// the common namespace. A member's element takes the namespace of the contract that declares
    /// it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocodeResponse", Namespace="http://dev.virtualearth.net/webservices/v1/geocode")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GeocodeResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Collections.ObjectModel.ObservableCollection<emMango.GeoServiceRef.GeocodeResult> ResultsField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<emMango.GeoServiceRef.GeocodeResult> Results {
            get {
                return this.ResultsField;
            }
            set {
                if ((object.ReferenceEquals(this.ResultsField, value) != true)) {
                    this.ResultsField = value;
                    this.RaisePropertyChanged("Results");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Copies the delegate to a local before the null check, so a handler removed on
            // another thread in between cannot turn the call into a NullReferenceException.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// One match of the lookup. Only Address is mapped, so the serializer skips any other elements
    /// the reply puts inside a result.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="GeocodeResult", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GeocodeResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private emMango.GeoServiceRef.GeocodeAddress AddressField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public emMango.GeoServiceRef.GeocodeAddress Address {
            get {
                return this.AddressField;
            }
            set {
                if ((object.ReferenceEquals(this.AddressField, value) != true)) {
                    this.AddressField = value;
                    this.RaisePropertyChanged("Address");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// The CLR name differs from the contract name Address, and the contract name is what must
    /// match on the wire. DataContractSerializer reads members without an Order alphabetically, so
    /// a reply has to put CountryRegion before FormattedAddress for both to be read.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Address", Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GeocodeAddress : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string CountryRegionField;
        
        private string FormattedAddressField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryRegion {
            get {
                return this.CountryRegionField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryRegionField, value) != true)) {
                    this.CountryRegionField = value;
                    this.RaisePropertyChanged("CountryRegion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FormattedAddress {
            get {
                return this.FormattedAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.FormattedAddressField, value) != true)) {
                    this.FormattedAddressField = value;
                    this.RaisePropertyChanged("FormattedAddress");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Begin/End pair of the asynchronous pattern: the Action strings route the SOAP message, and
    /// EndReverseGeocode must be given the IAsyncResult that BeginReverseGeocode returned.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dev.virtualearth.net/webservices/v1/geocode/contracts", ConfigurationName="GeoServiceRef.IGeocodeService")]
    public interface IGeocodeService {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://dev.virtualearth.net/webservices/v1/geocode/contracts/IGeocodeService/ReverseGeocode", ReplyAction="http://dev.virtualearth.net/webservices/v1/geocode/contracts/IGeocodeService/ReverseGeocodeResponse")]
        System.IAsyncResult BeginReverseGeocode(emMango.GeoServiceRef.ReverseGeocodeRequest request, System.AsyncCallback callback, object asyncState);
        
        emMango.GeoServiceRef.GeocodeResponse EndReverseGeocode(System.IAsyncResult result);
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ReverseGeocodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Filled from OnEndReverseGeocode's array, where element 0 is the GeocodeResponse.
        /// </summary>
        private object[] results;
        
        public ReverseGeocodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public emMango.GeoServiceRef.GeocodeResponse Result {
            get {
                // Throws if the call faulted or was cancelled, so a handler should check Error and
                // Cancelled before reading Result; otherwise this getter throws instead of
                // returning.
                base.RaiseExceptionIfNecessary();
                return ((emMango.GeoServiceRef.GeocodeResponse)(this.results[0]));
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GeocodeServiceClient : System.ServiceModel.ClientBase<emMango.GeoServiceRef.IGeocodeService>, emMango.GeoServiceRef.IGeocodeService {
        
        private BeginOperationDelegate onBeginReverseGeocodeDelegate;
        
        private EndOperationDelegate onEndReverseGeocodeDelegate;
        
        private System.Threading.SendOrPostCallback onReverseGeocodeCompletedDelegate;
        
        /// <summary>
        /// Both helpers look the endpoint up again in the embedded config. An unknown endpoint name
        /// throws InvalidOperationException before ClientBase is constructed.
        /// </summary>
        public GeocodeServiceClient(string endpointConfigurationName) : 
                base(GeocodeServiceClient.GetBindingForEndpoint(endpointConfigurationName), GeocodeServiceClient.GetEndpointAddress(endpointConfigurationName)) {
        }
        
        public event System.EventHandler<ReverseGeocodeCompletedEventArgs> ReverseGeocodeCompleted;
        
        /// <summary>
        /// The explicit implementations forward to ClientBase's channel; this class reaches them
        /// through a cast to IGeocodeService.
        /// </summary>
        System.IAsyncResult emMango.GeoServiceRef.IGeocodeService.BeginReverseGeocode(emMango.GeoServiceRef.ReverseGeocodeRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginReverseGeocode(request, callback, asyncState);
        }
        
        emMango.GeoServiceRef.GeocodeResponse emMango.GeoServiceRef.IGeocodeService.EndReverseGeocode(System.IAsyncResult result) {
            return base.Channel.EndReverseGeocode(result);
        }
        
        private System.IAsyncResult OnBeginReverseGeocode(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Unpacks the single argument that ReverseGeocodeAsync placed at inValues[0].
            emMango.GeoServiceRef.ReverseGeocodeRequest request = ((emMango.GeoServiceRef.ReverseGeocodeRequest)(inValues[0]));
            return ((emMango.GeoServiceRef.IGeocodeService)(this)).BeginReverseGeocode(request, callback, asyncState);
        }
        
        private object[] OnEndReverseGeocode(System.IAsyncResult result) {
            // Wraps the response in a one-element array, the shape
            // ReverseGeocodeCompletedEventArgs.Result reads back at index 0.
            emMango.GeoServiceRef.GeocodeResponse retVal = ((emMango.GeoServiceRef.IGeocodeService)(this)).EndReverseGeocode(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs through the SynchronizationContext that was current when ReverseGeocodeAsync called
        /// InvokeAsync. state is ClientBase's InvokeAsyncCompletedEventArgs, and with no subscriber
        /// the outcome is dropped.
        /// </summary>
        private void OnReverseGeocodeCompleted(object state) {
            if ((this.ReverseGeocodeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ReverseGeocodeCompleted(this, new ReverseGeocodeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Returns at once. The response or the fault arrives only through ReverseGeocodeCompleted,
        /// and the user state passed is null, so e.UserState is null in the handler.
        /// </summary>
        public void ReverseGeocodeAsync(emMango.GeoServiceRef.ReverseGeocodeRequest request) {
            // The three delegates are created on the first call and cached in the fields, so later
            // calls reuse the same instances.
            if ((this.onBeginReverseGeocodeDelegate == null)) {
                this.onBeginReverseGeocodeDelegate = new BeginOperationDelegate(this.OnBeginReverseGeocode);
            }
            if ((this.onEndReverseGeocodeDelegate == null)) {
                this.onEndReverseGeocodeDelegate = new EndOperationDelegate(this.OnEndReverseGeocode);
            }
            if ((this.onReverseGeocodeCompletedDelegate == null)) {
                this.onReverseGeocodeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnReverseGeocodeCompleted);
            }
            base.InvokeAsync(this.onBeginReverseGeocodeDelegate, new object[] {
                        request}, this.onEndReverseGeocodeDelegate, this.onReverseGeocodeCompletedDelegate, null);
        }
        
        // This WCF has no configuration file: the endpoint is read from ServiceReferences.ClientConfig.
        private static System.Xml.Linq.XElement GetEndpoint(string endpointConfigurationName) {
            System.IO.Stream config = typeof(GeocodeServiceClient).Assembly.GetManifestResourceStream("emMango.ServiceReferences.ClientConfig");
            // Returns the first endpoint element whose name attribute equals the argument. An
            // element without a name casts to null and so never matches a non-null name.
            foreach (System.Xml.Linq.XElement endpoint in System.Xml.Linq.XElement.Load(config).Descendants("endpoint")) {
                if ((((string)(endpoint.Attribute("name"))) == endpointConfigurationName)) {
                    return endpoint;
                }
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfigurationName));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(string endpointConfigurationName) {
            // Only the value basicHttpBinding is recognised: any other binding attribute, or none
            // at all, throws InvalidOperationException.
            if ((((string)(GeocodeServiceClient.GetEndpoint(endpointConfigurationName).Attribute("binding"))) == "basicHttpBinding")) {
                return new System.ServiceModel.BasicHttpBinding();
            }
            throw new System.InvalidOperationException(string.Format("Could not find a binding for endpoint \'{0}\'.", endpointConfigurationName));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(string endpointConfigurationName) {
            // Uses the endpoint's address attribute verbatim as the service URI.
            return new System.ServiceModel.EndpointAddress(((string)(GeocodeServiceClient.GetEndpoint(endpointConfigurationName).Attribute("address"))));
        }
    }
}
