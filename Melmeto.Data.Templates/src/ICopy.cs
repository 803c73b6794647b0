/*
 * Declares untyped and generic contracts for copying state from another object.
 */
namespace Melmeto.Data.Templates
{
    public interface ICopy
    {
        void CopyFrom(object other);
    }

    public interface ICopy<T>
    {
        void CopyFrom(T other);
    }
}
