/*
 * Stores the latest ValidationResult per property name for one IValidateProperty object and
 * answers error and warning queries from that map. ValidatePropertyAsync and ValidateModelAsync
 * hand their work to a static JobQueue that every instance shares. Each job calls back into the
 * object to validate, writes the outcome into the map under the lock, and then calls
 * NotifyOnErrorsChanged with flags telling whether the error state or the failure content changed.
 * ResetValidationResult removes one entry and notifies in the same way. The query members copy the
 * map's values under the lock before iterating them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Else.Base.Utils;

namespace Else.Base.Validation
{
    public class PropertyValidator : IDisposable
    {
        /// <summary>
        /// Static, so every PropertyValidator queues its jobs onto this same JobQueue with its
        /// MaxThreads setting of 10.
        /// </summary>
        private static JobQueue jobQueue = new JobQueue { MaxThreads = 10, SleepMs = 0 };

        private IValidateProperty objectToValidate;

        private object Lock = new object();

        /// <summary>
        /// Maps a property name to its stored result. ValidateModelAsync files failures that have
        /// no property name under "", and entries may hold null or valid results.
        /// </summary>
        private Dictionary<string, ValidationResult> dictValidationResults = new Dictionary<string, ValidationResult>();

        public PropertyValidator(IValidateProperty objectToValidate)
        {
            if (objectToValidate == null)
            {
                throw new ArgumentNullException("notifyDataErrorInfo");
            }
            this.objectToValidate = objectToValidate;
        }

        public bool ContainsProperty(string propertyName)
        {
            bool result = false;
            // A null or an empty name both throw ArgumentNullException.
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            lock (Lock)
            {
                result = dictValidationResults.ContainsKey(propertyName);
            }

            return result;
        }

        /// <summary>
        /// Resets the validation result for a property.
        /// If a result was stored for the property, then a NotifyOnErrorsChanged call is made
        /// </summary>
        public void ResetValidationResult(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            bool removed = false;
            // HasErrors and ErrorCount are captured before the removal so the notification can
            // report whether each of them changed.
            bool currHasErrors = this.HasErrors;
            int currErrorCount = this.ErrorCount;

            lock (Lock)
            {
                removed = dictValidationResults.Remove(propertyName);
            }

            // If the property had no entry, nothing is notified.
            if (removed)
            {
                bool hasErrorsChanged = currHasErrors != this.HasErrors;
                bool failureCountChanged = currErrorCount != this.ErrorCount;
                // Example: if only "Name" holds an invalid result, HasErrors goes from true to
                // false and ErrorCount from 1 to 0, so both flags are true.
                objectToValidate.NotifyOnErrorsChanged(propertyName, hasErrorsChanged, failureCountChanged);
            }
        }

        /// <summary>
        /// Gets the validation result for a property.
        /// If one does not exist, null is returned
        /// </summary>
        public ValidationResult GetValidationResult(string propertyName)
    {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            ValidationResult vr = null;
            lock (Lock)
            {
                dictValidationResults.TryGetValue(propertyName, out vr);
            }

            return vr;
        }

        /// <summary>
        /// Determines wether errors collected by this PropertyValidator are present.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                lock (Lock)
                {
                    // True as soon as one stored result is invalid, meaning it has errors in
                    // itself or in its sub-results. Warnings do not count, and null entries are
                    // skipped.
                    if (dictValidationResults.Count > 0)
                    {
                        foreach (var curr in new List<ValidationResult>(dictValidationResults.Values))
                        {
                            if (curr != null && !curr.IsValid)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the number of errors collected by this PropertyValidator.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // Counts properties whose result has errors, not individual failures, so one
                // property with three errors adds 1.
                int result = 0;
                lock (Lock)
                {
                    if (dictValidationResults.Count > 0)
                    {
                        foreach (var curr in new List<ValidationResult>(dictValidationResults.Values))
                        {
                            if (curr != null && !curr.IsValid)
                            {
                                result++;
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the number of failures collected by this PropertyValidator.
        /// </summary>
        public int FailureCount
        {
            get
            {
                // Counts properties whose result has errors or warnings. A property holding only
                // warnings counts here but not in ErrorCount.
                int count = 0;

                lock (Lock)
                {
                    if (dictValidationResults.Count > 0)
                    {
                        foreach (var curr in new List<ValidationResult>(dictValidationResults.Values))
                        {
                            if (curr != null)
                            {
                                if (!curr.IsValid || curr.HasWarnings)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                }

                return count;
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Unlike the other members, a null or empty name returns null instead of throwing.
            if (String.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            ValidationResult vr = null;
            lock (Lock)
            {
                dictValidationResults.TryGetValue(propertyName, out vr);
            }

            // Only the result's own Errors are read, not those of its sub-results. An unknown
            // property gives an empty list.
            List<string> result = new List<string>();
            if (vr != null)
            {
                foreach (var curr in vr.Errors)
                {
                    result.Add(curr.ErrorMessage);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns all errors from all properties
        /// </summary>
        public IEnumerable AllErrors
        {
            get
            {
                // Yields ValidationFailure objects rather than messages, taken from each stored
                // result's own Errors without sub-results.
                List<ValidationFailure> result = new List<ValidationFailure>();

                if (dictValidationResults.Count > 0)
                {
                    lock (Lock)
                    {
                        // The keys are copied so the loop can look each one up while holding the
                        // lock.
                        List<string> propertyNames = new List<string>(dictValidationResults.Keys);
                        foreach (var prop in propertyNames)
                        {
                            ValidationResult vr = null;
                            dictValidationResults.TryGetValue(prop, out vr);
                            if (vr != null)
                            {
                                foreach (var curr in vr.Errors)
                                {
                                    result.Add(curr);
                                }
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Takes in a property name and runs any validation rules against it.
        /// </summary>
        public async void ValidatePropertyAsync(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            // The validation runs inside the job handed to the shared JobQueue. This method is
            // async void and returns nothing to wait on, so callers learn of results only through
            // NotifyOnErrorsChanged.
            await Task.Run(() =>
            {
                jobQueue.Enqueue(() =>
                {

                    ValidationResult currVR = null;
                    lock (Lock)
                    {
                        // The previous result is read first so it can be compared with the new one
                        // below.
                        currVR = dictValidationResults.ContainsKey(propertyName) ? dictValidationResults[propertyName] : null;
                    }

                    bool currRecordHasErrors = currVR != null && !currVR.IsValid;

                    // Assumed true and cleared only in the branch below, where the new result has
                    // no errors.
                    bool newRecordHasErrors = true;
                    bool hasFailureCountChanged = false;

                    // run the validate property call
                    ValidationResult vr = objectToValidate.ValidateProperty(propertyName);
                    // A null or valid result means no errors. hasFailureCountChanged is then true
                    // only if the previous result had errors, so losing warnings alone does not
                    // set it.
                    if (vr == null || vr.IsValid)
                    {
                        // Remove from dict - no errors to process
                        lock (Lock)
                        {
                            if (dictValidationResults.ContainsKey(propertyName))
                            {
                                dictValidationResults.Remove(propertyName);
                            }
                        }
                        newRecordHasErrors = false;
                        hasFailureCountChanged = currRecordHasErrors;
                    }
                    else
                    {
                        System.Func<ValidationResult, string> allErrorsAndWarningsDisplay = (ValidationResult vrArg) =>
                        {
                            return vrArg == null ? "" :
                            vrArg.AllErrorsAndWarnings.Aggregate(new StringBuilder(), (curr, next) => { return curr.AppendLine(next.ValidationKey); }).ToString();
                        };

                       
                        // Compares the old and new results by their validation keys, errors then
                        // warnings, one per line. Any change of instance identifier, type,
                        // property or message sets the flag. A null currVR has no keys, so any new
                        // failure counts as a change.
                        hasFailureCountChanged = allErrorsAndWarningsDisplay(currVR) != allErrorsAndWarningsDisplay(vr);
                    }

                    lock (Lock)
                    {
                        // HasErrors, ErrorCount and FailureCount skip null entries, and a valid
                        // result adds nothing to HasErrors or ErrorCount.
                        dictValidationResults[propertyName] = vr;
                    }

                    // Trace output is written only for property names containing this substring.
                    if (propertyName != null && propertyName.Contains("Ausbildung"))
                    {
                        Trace.WriteLine("ValidatePropertyAsync >> " + propertyName + "hasErrorsChanged:" + (currRecordHasErrors != newRecordHasErrors) + "errorsChanged:" + hasFailureCountChanged);
                    }

                    // The second argument is true only when the property moved between having
                    // errors and having none.
                    objectToValidate.NotifyOnErrorsChanged(propertyName, currRecordHasErrors != newRecordHasErrors, hasFailureCountChanged);
                });
            });
        }

        /// <summary>
        /// Takes in a model and runs any validation rules against it.
        /// </summary>
        public async void ValidateModelAsync()
        {
            // Same queueing pattern as ValidatePropertyAsync; the model is validated as a whole
            // inside the job.
            await Task.Run(() => {
                jobQueue.Enqueue(() => {

                    // run the validate call
                    ValidationResult vr = objectToValidate.ValidateModel();

                    // Update the dict
                    List<string> propertiesWithErrors = new List<string>();
                    lock (Lock)
                    {
                        // The whole map is rebuilt. Results stored by ValidatePropertyAsync are
                        // discarded, and only the model result's own Errors are regrouped by
                        // property name; warnings and sub-results are not included.
                        dictValidationResults.Clear();
                        if (vr != null)
                        {
                            foreach (var validationFailure in vr.Errors)
                            {
                                // Properties that need to be updated (involved in deletions and new records)
                                string propertyName = validationFailure.PropertyName ?? "";
                                ValidationResult propValidationResult = null;
                                // The first failure for each property creates its result and
                                // records the name for notification. Example: failures on "Name",
                                // "Name" and "Age" give two entries holding 2 and 1 errors, and
                                // the list ["Name", "Age"].
                                if (!dictValidationResults.TryGetValue(propertyName, out propValidationResult))
                                {
                                    propValidationResult = new ValidationResult();
                                    dictValidationResults.Add(propertyName, propValidationResult);
                                    propertiesWithErrors.Add(propertyName);
                                }
                                propValidationResult.Add(validationFailure);
                            }

                        }

                    }

                    // Notify
                    foreach (var currProp in propertiesWithErrors)
                    {
                        if (dictValidationResults.ContainsKey(currProp))
                        {
                            // Each regrouped property is notified with both flags false.
                            objectToValidate.NotifyOnErrorsChanged(currProp, false, false);
                        }
                    }

                    // A final notification with a null property name passes the current HasErrors
                    // and whether any property has errors. These are present states, not
                    // comparisons with earlier ones.
                    objectToValidate.NotifyOnErrorsChanged(null, HasErrors, ErrorCount > 0);

                });
            });
        }

        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the stored results are cleared. Jobs already on the shared JobQueue are not
            // cancelled and can fill the map again afterwards.
            dictValidationResults.Clear();
        }

    }
}
