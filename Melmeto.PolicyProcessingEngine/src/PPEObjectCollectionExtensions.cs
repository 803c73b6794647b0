/*
 * Compares two PPEObject collections by checking that every item of the first has an equal item in
 * the second, using the items' own IEquatable implementation.
 */
using System;

namespace Melmeto.PolicyProcessingEngine
{
    public static class PPEObjectCollectionExtensions
    {
        public static bool EqualsTo<T>(this PPEObjectCollection<T> first, PPEObjectCollection<T> second) where T : PPEObject, IEquatable<T>
        {
            if (first != null)
            {
                foreach (var firstObject in first)
                {
                    var firstIsUnique = true;
                    if (second != null)
                    {
                        foreach (var secondObject in second)
                        {
                            if (((IEquatable<T>)firstObject).Equals(secondObject))
                            {
                                firstIsUnique = false;
                                break;
                            }
                        }
                    }

                    // Any unmatched item ends the walk with false. So {A} against {A, B} gives
                    // true, an empty first gives true, and a null first equals only a null second.
                    if (firstIsUnique)
                    {
                        return false;
                    }
                }

                return true;
            }

            return (first == null) && (second == null);
        }
    }
}
