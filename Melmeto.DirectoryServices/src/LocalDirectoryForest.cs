using System;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// This class provides convenient extra-functionality to the
    /// <see cref="Forest"/> object.
    /// </summary>
    public class LocalDirectoryForest
    {
        /// <summary>
        /// Cached forest context shared by all instances. It is built once on first use unless the
        /// test variable is set.
        /// </summary>
        private static DirectoryContext _context = null;

        public static bool TestEnvironment
        {
            // The environment variable alone is enough to count as a test environment, whatever
            // the flag says.
            get { return MelmetoTestEnvironment != null || _testEnvironment;}
            set { _testEnvironment = value; }
        }

        private static string MelmetoTestEnvironment
        {
            get { return Environment.GetEnvironmentVariable("MelmetoTestEnvironment"); }
        }

        private static bool _testEnvironment = false;

        public static DirectoryContext Context
        {
            get
            {
                // When the MelmetoTestEnvironment variable is set, every call returns a new
                // server-bound context for that name. This context is never cached.
                if (MelmetoTestEnvironment != null)
                {
                    return new DirectoryContext(DirectoryContextType.DirectoryServer, MelmetoTestEnvironment);
                }
                if (_context == null)
                {
                    _context = new DirectoryContext(DirectoryContextType.Forest);
                }

                return _context;
            }
            set
            {
                // Replacing the shared context is only allowed in a test environment. Anywhere
                // else the setter throws.
                if (TestEnvironment)
                {
                    _context = value;
                }
                else
                {
                    throw new NotImplementedException("LocalDirectoryForest.Context can not be set outside the test environment");
                }
            }
        }

        private Forest forest;

        /// <summary>
        /// Constructor
        /// </summary>
        public LocalDirectoryForest()
        {
            forest = Forest.GetForest(Context);
        }
                        
        public static DirectorySearcher DirectorySearcher
        {
            get
            {
                try
                {
                    // Any failure to find a global catalog falls back to a searcher rooted at the
                    // RootDSE search root.
                    return new LocalDirectoryForest().forest.FindGlobalCatalog().GetDirectorySearcher();
                }
                catch (Exception)
                {
                    return new DirectorySearcher(LocalDirectoryEntrySet.RootDSESearchRoot);
                }
            }
        }

        /// <summary>
        /// Time (in ms) to keep a reference to ConfigurationContainer, after which it will be refreshed
        /// </summary>
        public static int ConfigurationContainerCacheTimeout
        {
            get { return _configurationContainerTimeout; }
            set { _configurationContainerTimeout = value; }
        }

        private static LocalDirectoryEntry _configurationContainer = null;
        private static int birthday = 0;
        /// <summary>
        /// Default lifetime of the cached container is 300000 ms, which is 5 minutes.
        /// </summary>
        private static int _configurationContainerTimeout = 300000;
        private static object _configurationContainerLock = new object();

        /// <summary>
        /// Find the forest's configuration container, with built in caching
        /// </summary>
        /// <remarks>Seems to be a bit expensive in terms of performance: if you can avoid using this function, I recommend you do so</remarks>
        public static LocalDirectoryEntry ConfigurationContainer
        {
            get
            {
                // The lock makes sure only one thread refreshes the shared cache at a time.
                lock (_configurationContainerLock)
                {
                    // TickCount wraps after about 24.9 days. The int subtraction is unchecked, so
                    // the elapsed time stays correct across a single wrap. The cache refreshes
                    // when it is empty or older than the timeout.
                    if (_configurationContainer == null || Environment.TickCount - birthday > ConfigurationContainerCacheTimeout)
                    {
                        try
                        {
                            // first we should look in rootDSE to find the configuration naming context
                            using (DirectoryEntry rootDSE = new DirectoryEntry("LDAP://rootDSE"))
                            {
                                string configurationNamingContext = (string)rootDSE.Properties["configurationNamingContext"].Value;
                                // we can then use the DN to bind to the Configuration container
                                _configurationContainer = LocalDirectoryEntry.Create(configurationNamingContext);
                            }
                            // The timestamp is only reset on success. After a failure the cache is
                            // null, so the next call tries again.
                            birthday = Environment.TickCount;
                        }
                        catch (Exception)
                        {
                            // rootDSE call failed: the forest isn't visible at the moment!
                            _configurationContainer = null;
                        }
                    }
                    // always return the cached value at this point: it's either fine, and haven't expired yet, or it's
                    // fine, but the re-discovery failed, or we know that there currently isn't a valid ConfigurationContainer AT ALL, so return null
                    return _configurationContainer;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="DirectorySearcher" /> object that keys off the current
        /// global catalog. Rediscovery is forced before establishing the
        /// connection.
        /// </summary>
        /// <value>A formatted <see cref="DirectorySearcher" /> object.</value>
        /// <seealso cref="LocalDirectoryForest.DirectorySearcher" />
        public static DirectorySearcher RediscoveredDirectorySearcher
        {
            get
            {
                try
                {
                    // Same as DirectorySearcher, but it forces the locator to rediscover a global
                    // catalog instead of using a cached one. It falls back the same way on any
                    // failure.
                    return new LocalDirectoryForest().forest.FindGlobalCatalog(LocatorOptions.ForceRediscovery).
                        GetDirectorySearcher();
                }
                catch (Exception)
                {
                    return new DirectorySearcher(LocalDirectoryEntrySet.RootDSESearchRoot);
                }
            }
        }

        /// <summary>
        /// Gets the root domain nodes for this forest.
        /// </summary>
        /// <returns>The root <see cref="LocalDirectoryDomain">LocalDirectoryDomains</see>
        /// for the forest in a <see cref="LocalDirectoryEntrySet"/>.</returns>
        /// <seealso cref="LocalDirectoryDomain" />
        /// <seealso cref="LocalDirectoryEntrySet" />
        public LocalDirectoryEntrySet GetRootDomains(StringCollection requiredProperties)
        {
            LocalDirectoryEntrySet result = new LocalDirectoryEntrySet();
            foreach (Domain domain in forest.Domains)
            {
                try
                {
                    // A domain with no parent is the root of a domain tree. A domain whose Parent
                    // or construction throws is skipped.
                    if (domain.Parent == null)
                    {
                        result.Add(new LocalDirectoryDomain(domain,requiredProperties));
                    }
                }
                catch(Exception)
                {}
            }
            return result;
        }

        /// <summary>
        /// Get all ActiveDirectory domains from forest
        /// </summary>
        /// <param name="requiredProperties"></param>
        /// <returns></returns>
        public LocalDirectoryEntrySet GetDomains(StringCollection requiredProperties)
        {
            LocalDirectoryEntrySet result = new LocalDirectoryEntrySet();
            foreach (Domain domain in forest.Domains)
            {
                try
                {
                    // A domain that fails to load is left out without notice, so the result can be
                    // shorter than forest.Domains.
                    result.Add(new LocalDirectoryDomain(domain, requiredProperties));
                }
                catch
                {
                }
            }
            return result;
        }
    }

}
