using System.Collections.Generic;
using System.Linq;

namespace Else.Base.Validation
{
    /// <summary>
    /// Errors and warnings are split by Kind, and nested sub-results can be added. The All* members
    /// walk the tree depth-first, with this result's own failures first.
    /// </summary>
    public class ValidationResult
    {
        private List<ValidationResult> subResults = new List<ValidationResult>(); 
        private List<ValidationFailure> errors = new List<ValidationFailure>();
        private List<ValidationFailure> warnings = new List<ValidationFailure>();

        public ValidationResult()
        {
        }

        public ValidationResult(IEnumerable<ValidationFailure> failures)
        {
            Add(failures);
        }


        public void AddSubResult(ValidationResult subResult)
        {
            // Null sub-results are ignored.
            if (subResult != null )
            {
                subResults.Add(subResult);
            }
        }


        public void AddSubResult(IEnumerable<ValidationResult> subResults)
        {
            if (subResults != null)
            {
                foreach (var sr in subResults)
                {
                    AddSubResult(sr);
                }
            }
        }


        public void Add(ValidationFailure failure)
        {
            if (failure != null)
            {
                switch (failure.Kind)
                {
                    case ValidationKind.Error:
                        errors.Add(failure);
                        break;
                    case ValidationKind.Warning:
                        warnings.Add(failure);
                        break;
                    // Failures of any other kind are dropped.
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Unlike the single-failure overload, this one throws for a null sequence. The sequence is
        /// enumerated twice, once per kind.
        /// </summary>
        public void Add(IEnumerable<ValidationFailure> failures)
        {
            errors.AddRange(failures.Where(failure => failure != null && failure.Kind == ValidationKind.Error));
            warnings.AddRange(failures.Where(failure => failure != null && failure.Kind == ValidationKind.Warning));
        }


        /// <summary>
        /// Returns the live list, so changes through it alter this result.
        /// </summary>
        public IList<ValidationResult> SubResults { get { return subResults; } }


        public IList<ValidationFailure> Errors { get { return errors; } }


        /// <summary>
        /// Gets all validation failures associated flagged as errors in this result including the results of subResults
        /// </summary>
        public IList<ValidationFailure> AllErrors
        {
            get
            {
                List<ValidationFailure> result = new List<ValidationFailure>();
                AddErrors(result);
                return result;
            }
        }
        /// <summary>
        /// The order is own errors first, then each sub-result's errors in insertion order,
        /// recursively. Sub-results must form a tree, because a cycle would recurse without end.
        /// </summary>
        private void AddErrors(List<ValidationFailure> list)
        {
            list.AddRange(this.Errors);

            foreach (var subResult in subResults)
            {
                subResult.AddErrors(list);
            }
        }


        public IList<ValidationFailure> Warnings { get { return warnings; } }


        /// <summary>
        /// Gets all validation failures associated flagged as warnings in this result including the results of subResults
        /// </summary>
        public IList<ValidationFailure> AllWarnings
        {
            get
            {
                List<ValidationFailure> result = new List<ValidationFailure>();
                AddWarnings(result);
                return result;
            }
        }


        /// <summary>
        /// Gets all validation failures associated flagged as warnings in this result including the results of subResults, but does not include confirmed warnings
        /// </summary>
        public IList<ValidationFailure> AllWarningsWithoutConfirmed
        {
            get
            {
                List<ValidationFailure> result = new List<ValidationFailure>();
                AddWarnings(result, true);
                return result;
            }
        }


        private void AddWarnings(List<ValidationFailure> list, bool skipConfirmed = false)
        {
            // With skipConfirmed, a warning is dropped only if it can be confirmed and is
            // confirmed. Warnings that cannot be confirmed are always kept.
            list.AddRange(skipConfirmed ? this.Warnings.Where(w => !w.CanConfirm || !w.Confirmed.GetValueOrDefault(false)).ToList() : this.Warnings);

            foreach (var subResult in subResults)
            {
                subResult.AddWarnings(list, skipConfirmed);
            }
        }


        /// <summary>
        /// Recomputed on every call by walking the whole tree. An error in any sub-result makes
        /// this result invalid.
        /// </summary>
        public bool IsValid { get { return AllErrors.Count == 0; } }


        public bool HasWarnings { get { return AllWarnings.Count > 0; } }


        /// <summary>
        /// Determines if any warnings exist with confirmation that have not been confirmed
        /// </summary>
        public bool HasUnconfirmedWarnings
        {
            get
            {
                foreach (ValidationFailure v in AllWarnings)
                {
                    // Warnings without a Confirmation never count as unconfirmed.
                    if (v.CanConfirm && !v.IsConfirmed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the message associated with the first error in AllErrors
        /// </summary>
        public string FirstErrorMessage
        {
            get
            {
                string message = null;
                IList<ValidationFailure> allErrors = AllErrors;
                if (allErrors != null && allErrors.Count > 0)
                {
                    // This is this result's own first error if there is one, otherwise the first
                    // error from the sub-results in order.
                    message = allErrors[0].ErrorMessage;
                }

                return message;
            }
        }


        /// <summary>
        /// Retrieves all 'Error' validation failures that have failure info
        /// </summary>
        public IList<ValidationFailure> ErrorsWithFailureInfo
        {
            get
            {
                // Covers only this result's own errors, not those of sub-results.
                return this.Errors.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList();
            }
        }

        /// <summary>
        /// Retrieves all 'Error' validation failures that have failure info from all sources
        /// </summary>
        public IList<ValidationFailure> AllErrorsWithFailureInfo
        {
            get
            {
                return this.AllErrors.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList();
            }
        }

        /// <summary>
        /// Retrieves all 'Warning' validation failures that have failure info
        /// </summary>
        public IList<ValidationFailure> WarningsWithFailureInfo
        {
            get
            {
                return this.Warnings.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList();
            }
        }

        /// <summary>
        /// Retrieves all 'Warning' validation failures that have failure info from all sources
        /// </summary>
        public IList<ValidationFailure> AllWarningsWithFailureInfo
        {
            get
            {
                return this.AllWarnings.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList();
            }
        }

        /// <summary>
        /// Retrieves all 'Error' and 'Warning' validation failures
        /// </summary>
        public IList<ValidationFailure> AllErrorsAndWarnings
        {
            get
            {
                // Errors come before warnings in the returned list.
                List<ValidationFailure> allAndWarnings = new List<ValidationFailure>();
                allAndWarnings.AddRange(this.AllErrors.ToList());
                allAndWarnings.AddRange(this.AllWarnings.ToList());

                return allAndWarnings;

            }
        }


        /// <summary>
        /// Retrieves all 'Error' and 'Warning' validation failures that have failure info
        /// </summary>
        public IList<ValidationFailure> AllErrorsAndWarningsWithFailureInfo
        {
            get
            {
                List<ValidationFailure> allAndWarnings = new List<ValidationFailure>();
                allAndWarnings.AddRange(this.AllErrors.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList());
                allAndWarnings.AddRange(this.AllWarnings.Where(vf => vf.ValidationInfo != null && vf.ValidationInfo.FailureInfo != null).ToList());

                return allAndWarnings;

            }
        }
    }
}
