/*
 * Wraps a PPEList<T> as the value of a PPEProperty, so that adding, removing, setting or clearing
 * items marks the property Modified and raises its change notification. The same list is refilled
 * in place from untyped PowerShell results and flattened to strings when it is sent as a command
 * parameter.
 */
using System;
using System.Collections;
using Melmeto.DirectoryServices;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine 
{
    internal class PPEListProperty<T> : PPEProperty where T : class 
    {
        /// <summary>
        /// This one list instance is the property's value for the property's whole lifetime;
        /// InitializeFromCollection refills it rather than replacing it.
        /// </summary>
        PPEList<T> _internalList = new PPEList<T>();
        #region Constructor
        internal PPEListProperty(string name, Validator validator, Validator strongValidator) : base(name, typeof(PPEList<T>), null,  validator, strongValidator)
        {
            Value = _internalList;
            // Value and _internalList are the same object, so a change made through either one
            // reaches this handler.
            _internalList.Modified += new EventHandler(_internalList_Modified);
        }

        private void _internalList_Modified(object sender, EventArgs e)
        {
            // Any list change sets the flag that PPEPSObject.ArePropertiesModified checks before
            // it runs a set command.
            Modified = true;
            OnPPEPropertyChanged(_internalList);
        }
        #endregion Constructor

        public override void InitializeFromCollection(ICollection collection)
        {
            // Clear and each Add raise the list's Modified event, so a refill leaves the property
            // flagged as modified.
            _internalList.Clear();
            foreach(object o in collection) {
                // When T is string, each item is converted with ToString; for example, an int 5
                // becomes "5". For any other T the item is cast directly, and an item of a
                // mismatched type throws InvalidCastException.
                if (_internalList is PPEList<string>) {
                    _internalList.Add(o.ToString() as T);
                } else {
                    _internalList.Add((T) o);
                }
            }
        }

        /// <summary>
        /// Keeps list order; CreateCommand passes this array as the parameter value for list
        /// properties.
        /// </summary>
        public override string[] ToStringArray()
        {
            string[] result = new string[_internalList.Count];
            for (int i = 0; i < _internalList.Count; i++)
            {
                result[i] = _internalList[i].ToString();
            }
            return result;
        }

        public override bool IsEnumerable
        {
            // True makes CollectResults and CreateCommand take their collection paths.
            get { return true; }
        }
    }
}
