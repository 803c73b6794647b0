/*
 * Declares a container that exposes its fragment list and methods to add or delete fragments.
 */
using System.Collections.Generic;

namespace Melmeto.Data.Templates
{
    public interface IProvideContainedFragments
    {
        List<Fragment> ContainedFragments { get; }

        void DeleteFragment(Fragment fragmentToDelete);

        void AddFragment(Fragment fragmentToAdd);
    }
}
