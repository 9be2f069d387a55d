#pragma warning disable 1591

namespace FindYourMac.be.galsalix.fym {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Requests use the binding name and urn:fym_service namespace given here, and each method's
    /// SoapRpcMethod attribute adds its action and its request and response namespaces.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="fym_servicePort", Namespace="urn:fym_service")]
    public class fym_service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// These callbacks are built lazily on the first Async call of each operation and reused
        /// after that; each one targets this instance's On...Completed method.
        /// </summary>
        private System.Threading.SendOrPostCallback createTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback registerUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback addLocationOperationCompleted;
        
        /// <summary>
        /// Uses a fixed endpoint; the other constructor lets a caller point the same proxy at
        /// another URL.
        /// </summary>
        public fym_service() {
            this.Url = "https://fym.example/zeep.php";
        }
        
		public fym_service(string url)
		{
			this.Url = url;
		}
        
        /// <summary>
        /// Raised only for Async calls; the blocking and Begin/End forms never fire these events.
        /// </summary>
        public event createTokenCompletedEventHandler createTokenCompleted;
        
        public event registerUserCompletedEventHandler registerUserCompleted;
        
        public event addLocationCompletedEventHandler addLocationCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fym_service#createToken", RequestNamespace="urn:fym_service", ResponseNamespace="urn:fym_service")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string createToken(string email, string password) {
            // Invoke finds the operation through this method's SOAP attributes, pairs the array
            // values with the parameters by position and blocks until the reply arrives; a SOAP
            // fault surfaces as an exception.
            object[] results = this.Invoke("createToken", new object[] {
                        email,
                        password});
            // The reply is either a token or an error code such as INVALID_USERNAME_OR_PASSWORD;
            // the proxy does not interpret it, and callers compare it themselves.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Returns at once; the callback runs when the call ends, and the returned IAsyncResult
        /// must go to EndcreateToken to get the string or the exception.
        /// </summary>
        public System.IAsyncResult BegincreateToken(string email, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("createToken", new object[] {
                        email,
                        password}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke blocks if the call is still running and rethrows any failure here.
        /// </summary>
        public string EndcreateToken(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Shorthand that passes a null user state.
        /// </summary>
        public void createTokenAsync(string email, string password) {
            this.createTokenAsync(email, password, null);
        }
        
        public void createTokenAsync(string email, string password, object userState) {
            // The callback is built once per proxy and reused by every later createTokenAsync
            // call.
            if ((this.createTokenOperationCompleted == null)) {
                this.createTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OncreateTokenCompleted);
            }
            this.InvokeAsync("createToken", new object[] {
                        email,
                        password}, this.createTokenOperationCompleted, userState);
        }
        
        /// <summary>
        /// arg is the InvokeCompletedEventArgs produced by InvokeAsync; with no subscriber, the
        /// result and any error are dropped.
        /// </summary>
        private void OncreateTokenCompleted(object arg) {
            if ((this.createTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The error, the cancel flag and the user state pass through unchanged; the string
                // is read only when a handler asks for Result.
                this.createTokenCompleted(this, new createTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fym_service#registerUser", RequestNamespace="urn:fym_service", ResponseNamespace="urn:fym_service")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string registerUser(string email, string password, string first_name, string last_name, string country, string city) {
            // The array must keep the method's parameter order, because Invoke pairs values with
            // parameters by position.
            object[] results = this.Invoke("registerUser", new object[] {
                        email,
                        password,
                        first_name,
                        last_name,
                        country,
                        city});
            // Returned as received; FindYourMacInterface treats anything but REGISTER_OK as
            // failure.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same pattern as BegincreateToken, with the six registration fields in parameter order.
        /// </summary>
        public System.IAsyncResult BeginregisterUser(string email, string password, string first_name, string last_name, string country, string city, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("registerUser", new object[] {
                        email,
                        password,
                        first_name,
                        last_name,
                        country,
                        city}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the registration call ends, then returns its string or throws its error.
        /// </summary>
        public string EndregisterUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void registerUserAsync(string email, string password, string first_name, string last_name, string country, string city) {
            this.registerUserAsync(email, password, first_name, last_name, country, city, null);
        }
        
        /// <summary>
        /// Follows createTokenAsync: the callback is cached, then InvokeAsync runs without blocking
        /// and completes through OnregisterUserCompleted.
        /// </summary>
        public void registerUserAsync(string email, string password, string first_name, string last_name, string country, string city, object userState) {
            if ((this.registerUserOperationCompleted == null)) {
                this.registerUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnregisterUserCompleted);
            }
            this.InvokeAsync("registerUser", new object[] {
                        email,
                        password,
                        first_name,
                        last_name,
                        country,
                        city}, this.registerUserOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises registerUserCompleted only when a handler is attached.
        /// </summary>
        private void OnregisterUserCompleted(object arg) {
            if ((this.registerUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.registerUserCompleted(this, new registerUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fym_service#addLocation", RequestNamespace="urn:fym_service", ResponseNamespace="urn:fym_service")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string addLocation(double latitude, double longitude, string token, string desc) {
            // Latitude and longitude go as doubles, and desc as free text; FindYourMacInterface
            // passes the machine name as desc.
            object[] results = this.Invoke("addLocation", new object[] {
                        latitude,
                        longitude,
                        token,
                        desc});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same Begin pattern, with the coordinates first, then the token and desc.
        /// </summary>
        public System.IAsyncResult BeginaddLocation(double latitude, double longitude, string token, string desc, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("addLocation", new object[] {
                        latitude,
                        longitude,
                        token,
                        desc}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the location call ends and returns the service's reply string.
        /// </summary>
        public string EndaddLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void addLocationAsync(double latitude, double longitude, string token, string desc) {
            this.addLocationAsync(latitude, longitude, token, desc, null);
        }
        
        /// <summary>
        /// The cached callback sends completion to OnaddLocationCompleted, which raises
        /// addLocationCompleted.
        /// </summary>
        public void addLocationAsync(double latitude, double longitude, string token, string desc, object userState) {
            if ((this.addLocationOperationCompleted == null)) {
                this.addLocationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddLocationCompleted);
            }
            this.InvokeAsync("addLocation", new object[] {
                        latitude,
                        longitude,
                        token,
                        desc}, this.addLocationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber, the outcome of an async location post is not observed anywhere.
        /// </summary>
        private void OnaddLocationCompleted(object arg) {
            if ((this.addLocationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addLocationCompleted(this, new addLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    /// <summary>
    /// Handler signature for createTokenCompleted; args.Result gives the service's string.
    /// </summary>
    public delegate void createTokenCompletedEventHandler(object sender, createTokenCompletedEventArgs args);
    
    /// <summary>
    /// Keeps the raw results array next to the error, cancel and user-state data held by
    /// AsyncCompletedEventArgs.
    /// </summary>
    public class createTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Internal, so only the proxy creates these.
        /// </summary>
        internal createTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                // Throws first if the call failed (the error wrapped in TargetInvocationException)
                // or was cancelled (InvalidOperationException), so the array is read only after
                // success.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <summary>
    /// Handler signature for registerUserCompleted.
    /// </summary>
    public delegate void registerUserCompletedEventHandler(object sender, registerUserCompletedEventArgs args);
    
    /// <summary>
    /// Same shape as createTokenCompletedEventArgs, for the registration reply.
    /// </summary>
    public class registerUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal registerUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                // Guards Result the same way, so a failed registration throws instead of returning
                // a string.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <summary>
    /// Handler signature for addLocationCompleted.
    /// </summary>
    public delegate void addLocationCompletedEventHandler(object sender, addLocationCompletedEventArgs args);
    
    /// <summary>
    /// Same shape again, for the reply to a location post.
    /// </summary>
    public class addLocationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal addLocationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Reached only after success; the first element holds the service's reply string.
                return ((string)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
