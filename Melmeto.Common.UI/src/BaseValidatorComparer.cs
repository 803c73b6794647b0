/*
 * Orders validators by FlattenedTabIndex, from lowest to highest, for sorting through the
 * non-generic IComparer interface.
 */
using System.Collections.Generic;
using System.Collections;

namespace Melmeto.Common.UI
{
    public class BaseValidatorComparer : IComparer
    {
        public BaseValidatorComparer()
        {
        }




        #region IComparer Members

        public int Compare(object x, object y)
        {

            // A non-validator argument throws InvalidCastException, and a null argument throws
            // NullReferenceException below.
            BaseValidator v1 = (BaseValidator)x;
            BaseValidator v2 = (BaseValidator)y;


            if (v1.FlattenedTabIndex < v2.FlattenedTabIndex) return -1; 
            if (v1.FlattenedTabIndex > v2.FlattenedTabIndex) return 1; 
            
            // Equal indices compare as equal, so their relative order after sorting is not
            // guaranteed.
            return 0;
        }

        #endregion
    }



}
