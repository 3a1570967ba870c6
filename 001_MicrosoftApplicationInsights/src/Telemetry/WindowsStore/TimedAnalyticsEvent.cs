namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Microsoft.ApplicationInsights.Telemetry.WindowsStore;

    /// <summary>
    /// TimedAnalyticsEvent wraps WindowsStoreInternals.TimedAnalyticsEvent and
    /// adds back support for Enums
    /// </summary>
    public sealed class TimedAnalyticsEvent : IDisposable
    {
        /// <summary>
        /// WindowsStore native timed event object
        /// </summary>
        private Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal.TimedAnalyticsEvent timedAnalyticsEvent;

        /// <summary>
        /// event properties list
        /// </summary>
        private IDictionary<string, Object> propertyList;

        /// <summary>
        /// <c>true</c> if event properties are added to the wrapper object
        /// </summary>
        private bool propertiesAdded;

        //Lock object for thread safety modifying native timed events
        private object lockEnumConversionToString = new object();        

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TimedAnalyticsEvent"/> class with the given event properties.
        /// </summary>
        /// <param name="properties">Dictionary of event properties</param>
        /// <param name="timedEvent">NativeTimedEvent object</param>
        internal TimedAnalyticsEvent(IDictionary<string, Object> properties, Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal.TimedAnalyticsEvent timedEvent)
        {
            // The wrapper keeps the caller's dictionary by reference, so later changes to it are
            // still picked up when the event ends or is disposed.
            this.timedAnalyticsEvent = timedEvent;
            this.propertyList = properties;
        }
        #endregion Constructors

        #region IDisposable 
        /// <summary>
        /// Creates time event when the object is disposed
        /// </summary>
        public void Dispose()
        {
            // Add properties and dispose
            this.AddPropertiesToTimedEventObject();
            // Properties are copied before disposing so the native event holds the enum-converted
            // values when it records the event.
            this.timedAnalyticsEvent.Dispose();
        }
        #endregion IDisposable
        
        /// <summary>
        /// Ends the timed event
        /// </summary>
        public void End()
        {
            // Add properties and end.
            this.AddPropertiesToTimedEventObject();
            // End copies the properties first for the same reason as Dispose; because the copy
            // runs only once, changes made after the first End or Dispose are not sent.
            this.timedAnalyticsEvent.End();
        }

        /// <summary>
        /// Cancels the timing for the timed event
        /// </summary>
        public void Cancel()
        {
            // Nothing is logged if Cancel is called 
            this.timedAnalyticsEvent.Cancel();
        }

        /// <summary>
        /// Gets the path of the timed event
        /// </summary>
        public string Path
        {
            get
            {
                return this.timedAnalyticsEvent.Path;
            }
        }

        /// <summary>
        /// Gets the event properties
        /// </summary>
        public IDictionary<string, Object> Properties
        {
            get
            {
                return this.propertyList;
            }
        }

        /// <summary>
        /// Adds the event properties to the native timed event
        /// </summary>
        internal void AddPropertiesToTimedEventObject()
        {
            // Check to make sure the list is being added just the first time
            if (!propertiesAdded)
            {
                // Lock is needed so the properties are added only once
                bool lockTaken = false;

                // Monitor.Enter with a ref flag lets the finally block release the lock only if it
                // was really acquired, even when Enter itself throws.
                try
                {
                    Monitor.Enter(this.lockEnumConversionToString, ref lockTaken);

                    // Prevents threads that were waiting on the lock from adding the properties again.
                    if (!propertiesAdded)
                    {
                        // Clearing first drops any properties placed directly on the native event,
                        // so it ends up holding exactly the wrapper's list.
                        this.timedAnalyticsEvent.Properties.Clear();
                        // The loop assumes propertyList is not null; the constructor accepts
                        // whatever is passed, so a null dictionary fails here when the event ends.
                        foreach (KeyValuePair<string, Object> keyValuePair in propertyList)
                        {
                            // Checking for Enums and converting them to strings for timed events.
                            if (keyValuePair.Value != null && keyValuePair.Value.GetType().BaseType == typeof(System.Enum))
                            {
                                // Only values whose direct base type is System.Enum are converted,
                                // so a boxed enum becomes its name text, for example "Red", while
                                // numbers and other objects pass through unchanged.
                                this.timedAnalyticsEvent.Properties.Add(keyValuePair.Key, keyValuePair.Value.ToString());
                            }
                            else
                            {
                                this.timedAnalyticsEvent.Properties.Add(keyValuePair);
                            }
                        }

                        // The flag is set only after every property is copied, so if an Add
                        // throws, such as on a duplicate key, the next End or Dispose clears and
                        // copies again.
                        propertiesAdded = true;
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(this.lockEnumConversionToString);
                    }
                }
            }
        }

        /// <summary>
        /// Get properties associated with the native timed event
        /// </summary>
        internal IDictionary<string, Object> NativeTimedObjectProperties
        {
            get
            {
                return this.timedAnalyticsEvent.Properties;
            }
        }
    }
}
