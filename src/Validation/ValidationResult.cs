/*
 * Collects the ValidationError entries from one or more checks and answers whether any exist. Any
 * entry at all, whatever its level, makes the result invalid. Results can be merged, filtered by
 * level, or turned into message strings; those strings use GetDescription with no provider and so
 * are imperial.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALTENOR.Validation {

    [Serializable]
    public class ValidationResult {
        public List<ValidationError> Errors { get; private set; }

        /// <summary>
        /// A single Warning or Info entry already makes IsValid false; use GetErrorCount to judge
        /// by severity.
        /// </summary>
        public bool IsValid => Errors == null || Errors.Count == 0;
        public bool HasErrors => !IsValid;

        public ValidationResult() {
            Errors = new List<ValidationError>();
        }

        /// <summary>
        /// Keeps the given list object itself, so later changes to it through either reference are
        /// seen by both owners. A null list becomes a new empty list.
        /// </summary>
        public ValidationResult( List<ValidationError> errors ) {
            Errors = errors ?? new List<ValidationError>();
        }

        public ValidationResult( params ValidationError[] errors ) {
            Errors = new List<ValidationError>();
            if( errors is not null ) {
                Errors.AddRange( errors );
            }
        }

        public static ValidationResult Valid => new();

        /// <summary>
        /// Called with no arguments, this returns an empty result whose IsValid is true.
        /// </summary>
        public static ValidationResult Invalid( params ValidationError[] errors ) {
            ValidationResult result = new();
            if( errors is not null ) {
                result.Errors.AddRange( errors );
            }
            return result;
        }

        public static ValidationResult Invalid( List<ValidationError> errors ) {
            return new ValidationResult( errors );
        }

        /// <summary>
        /// Null entries are skipped, so Errors never gains a null through this method.
        /// </summary>
        public void AddError( ValidationError error ) {
            if( error is not null ) {
                Errors.Add( error );
            }
        }

        public void AddErrors( IEnumerable<ValidationError> errors ) {
            if( errors is not null ) {
                Errors.AddRange( errors );
            }
        }

        public List<string> GetErrorMessages() {
            return Errors.Select( e => e.GetDescription( null ) ).ToList();
        }

        public int GetErrorCount( ValidationErrorLevel level ) {
            return Errors.Count( e => e.ErrorLevel == level );
        }

        public List<ValidationError> GetErrors( ValidationErrorLevel level ) {
            return Errors.Where( e => e.ErrorLevel == level ).ToList();
        }

        /// <summary>
        /// Merges into a new list, this result's entries first. With a null argument the new result
        /// wraps this result's own list instead of a copy.
        /// </summary>
        public ValidationResult Combine( ValidationResult other ) {
            if( other is null ) {
                return new ValidationResult( Errors );
            }

            List<ValidationError> combined = new();
            combined.AddRange( Errors );
            combined.AddRange( other.Errors );
            return new ValidationResult( combined );
        }

        public override string ToString() {
            return IsValid ? "Valid" : $"Invalid: {Errors.Count} error(s)";
        }
    }
}
