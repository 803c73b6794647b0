/*
 * Walks a PPEObject tree depth-first, visiting a node, the elements it yields if it is enumerable,
 * and then each property value that is itself a PPEObject. The walk is lazy, and GetObjects
 * filters it with a predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEHelper
    {
        private static IEnumerable<PPEObject> EnumeratePPE(PPEObject startPoint, bool postFix)
        {
            // Prefix order yields a node before its descendants. For root R with child C this
            // gives R then C, while postfix gives C then R.
            if (!postFix)
                yield return startPoint;

            if (startPoint is IEnumerable)
            {
                // Every element is cast to PPEObject, so an element of another type throws
                // InvalidCastException.
                foreach (PPEObject ppeObject in ((IEnumerable)startPoint))
                {
                    var ppeStuff = EnumeratePPE(ppeObject, postFix);
                    foreach (PPEObject ppo in ppeStuff)
                        yield return ppo;
                }
            }

            foreach (var ppeProperty in startPoint.Properties.Values)
            {
                if (ppeProperty.IsPPEObject)
                {
                    var ppeStuff = EnumeratePPE(ppeProperty.PPEObject, postFix);
                    foreach (PPEObject ppo in ppeStuff)
                        yield return ppo;
                }
            }

            if (postFix)
                yield return startPoint;
        }

        public static IEnumerable<PPEObject> GetObjects(PPEObject startingPoint, Predicate<PPEObject> predicate, bool postFix)
        {
            // The predicate runs only as the caller enumerates the result.
            return EnumeratePPE(startingPoint, postFix).Where(ppeObject => predicate(ppeObject));
        }
    }
}
