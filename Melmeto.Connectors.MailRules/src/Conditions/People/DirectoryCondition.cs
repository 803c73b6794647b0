/*
 * Provides the base for conditions that test mail users against directory data, caching each
 * result by the user's categorizer serial number. Test looks in the cache first and calls the
 * derived TestUser only for users with no entry, storing the result when IsCachable. The batch
 * overload removes duplicate addresses and caches both passes and failures. The Categorizer setter
 * moves the removal handler to the new categorizer so removed items lose their cached results, and
 * it passes the same categorizer to child directory conditions. The categorize methods collect
 * users with no cached result and no directory entry and send them in one Lookup call.
 */
using System.Collections;
using System.Collections.Generic;

using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People
{
  public abstract class DirectoryCondition : MailRulesConditionImplementation
  {
    #region Members
    /// <summary>
    /// Maps CategorizerSerial to met or not met; a missing key means unknown. Every read and write
    /// locks this dictionary.
    /// </summary>
    private Dictionary<long, bool> _resultCache = new Dictionary<long, bool>();
    private Categorizer _categorizer;
    #endregion

    private Dictionary<long, bool> ResultCache
    {
      get
      {
        return _resultCache;
      }
    }

    protected abstract bool TestUser(MailUser mailUser, PipelineSubmittedMessage message);

    public bool Test(MailUser mailUser, PipelineSubmittedMessage message)
    {
      // TestUser runs only when no result is cached for this serial.
      if (GetResultState(mailUser) == ConditionCacheState.Unknown)
      {
        bool result = TestUser(mailUser, message);
        if (IsCachable)
        {
          CacheResult(mailUser, result);
        }
        return result;
      }
      else
      {
        // For example, a cached NotMet returns false without calling TestUser.
        return GetResultState(mailUser) == ConditionCacheState.Met;
      }
    }

    /// <summary>
    /// Derived conditions that need no directory data override this to false, which makes
    /// CategorizeEnvelope do nothing unless alwaysCat is set.
    /// </summary>
    public virtual bool NeedsCat
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Overriding this to false means results are never stored, so every call tests again.
    /// </summary>
    protected virtual bool IsCachable
    {
      get
      {
        return true;
      }
    }

    public List<MailUser> Test(IEnumerable<MailUser> mailUsers, PipelineSubmittedMessage message)
    {
      List<MailUser> met = new List<MailUser>();
      // Keyed by address, so a user listed twice with no cached result is tested once, and a later
      // duplicate replaces an earlier one.
      Dictionary<string, MailUser> needTesting = new Dictionary<string, MailUser>();

      //First check the cache
      foreach (MailUser user in mailUsers)
      {
        // Users cached as NotMet are dropped here without being tested.
        if (GetResultState(user) == ConditionCacheState.Met)
        {
          met.Add(user);
        }
        else if (GetResultState(user) == ConditionCacheState.Unknown)
        {
          needTesting[user.MailAddress.Address] = user;
        }
      }
      if (needTesting.Count > 0)
      {
        // Each user that passed is removed from needTesting, so the users left there afterwards
        // are exactly the ones that failed.
        List<MailUser> testPassed = TestUsers(needTesting.Values, message);
        foreach (MailUser user in testPassed)
        {
          met.Add(user);
          needTesting.Remove(user.MailAddress.Address);
          if (IsCachable)
          {
            CacheResult(user, true);
          }
        }
        // The remaining users failed the test and are cached as not met.
        if (IsCachable)
        {
          foreach (MailUser user in needTesting.Values)
          {
            CacheResult(user, false);
          }
        }
      }
      return met;
    }

    /// <summary>
    /// The default tests users one at a time with TestUser; derived classes can override it to test
    /// the whole set together.
    /// </summary>
    protected virtual List<MailUser> TestUsers(IEnumerable<MailUser> mailUsers, PipelineSubmittedMessage message)
    {
      List<MailUser> met = new List<MailUser>();
      LocalDirectoryEntrySet directoryEntrySet = new LocalDirectoryEntrySet();
      foreach (MailUser user in mailUsers)
      {
        if (TestUser(user, message))
        {
          met.Add(user);
        }
      }
      return met;
    }

    /// <summary>
    /// Overwrites any earlier result for the same serial.
    /// </summary>
    public void CacheResult(MailUser user, bool conditionMet)
    {
      lock (ResultCache)
      {
        ResultCache[user.CategorizerSerial] = conditionMet;
      }
    }

    private void UnCacheResult(long categorizerSerial)
    {
      lock (ResultCache)
      {
        if (ResultCache.ContainsKey(categorizerSerial))
        {
          ResultCache.Remove(categorizerSerial);
        }
      }
    }

    public ConditionCacheState GetResultState(MailUser user)
    {
      lock (ResultCache)
      {
        if (ResultCache.ContainsKey(user.CategorizerSerial))
        {
          if (ResultCache[user.CategorizerSerial])
          {
            return ConditionCacheState.Met;
          }
          else
          {
            return ConditionCacheState.NotMet;
          }
        }
        else
        {
          return ConditionCacheState.Unknown;

        }
      }
    }

    public virtual Categorizer Categorizer
    {
      get
      {
        return _categorizer;
      }
      set
      {
        // The handler is detached from the old categorizer first, so its removals no longer clear
        // this cache.
        if (Categorizer != null)
        {
          Categorizer.CategorizerItemRemoved -= new Categorizer.CategorizerItemRemovedHandler(Categorizer_CategorizerItemRemoved);
        }
        _categorizer = value;
        if (Categorizer != null)
        {
          Categorizer.CategorizerItemRemoved += new Categorizer.CategorizerItemRemovedHandler(Categorizer_CategorizerItemRemoved);
        }
        if (_categorizer != null)
        {
          Configuration localConfig = Configuration as Configuration;
          // The primary group token is added only when the people configuration expands groups,
          // and the Contains check keeps it from being added twice.
          if (localConfig != null && localConfig.ExpandGroups && !Categorizer.ConditionRequiredProperties.Contains(DirectoryAttributes.PrimaryGroupToken))
          {
            Categorizer.ConditionRequiredProperties.Add(DirectoryAttributes.PrimaryGroupToken);
          }
        }
        // Each child DirectoryCondition goes through this same setter, so the whole subtree shares
        // one categorizer, and a null value detaches all of them.
        foreach (object o in ConditionImplementations)
        {
          DirectoryCondition dirCond = o as DirectoryCondition;
          if (dirCond != null)
          {
            dirCond.Categorizer = Categorizer;
          }
        }
      }
    }

    private void Categorizer_CategorizerItemRemoved(object sender, CategorizerItemEventArgs eventArgs)
    {
      // The event's serial matches the CategorizerSerial keys, so only that user's cached result
      // is dropped.
      UnCacheResult(eventArgs.Serial);
    }

    private bool SenderCategorizationRequired(CategorizeRequirement requirement)
    {
      // The requirement may combine flags; for example, Sender combined with To runs both the
      // sender block and the To block below.
      return (requirement & CategorizeRequirement.Sender) == CategorizeRequirement.Sender;
    }

    private bool RecipientCategorizationRequired(CategorizeRequirement requirement)
    {
      return (requirement & CategorizeRequirement.Recipient) == CategorizeRequirement.Recipient;
    }

    private bool ToCategorizationRequired(CategorizeRequirement requirement)
    {
      return (requirement & CategorizeRequirement.To) == CategorizeRequirement.To;
    }

    private bool CcCategorizationRequired(CategorizeRequirement requirement)
    {
      return (requirement & CategorizeRequirement.Cc) == CategorizeRequirement.Cc;
    }

    public void CategorizeEnvelope(IEnvelope envelope, CategorizeRequirement requirement)
    {
      // Only runs when NeedsCat is true, and applies no query filter.
      CategorizeEnvelope(envelope, requirement, false, null);
    }

    /// <summary>
    /// Adds the mail user to the categorizationList unless the categorizerQuery rejects it.
    /// </summary>
    protected virtual void CategorizeUser(List<MailUser> categorizationList, MailUser mailUser, ICategorizerQuery categorizerQuery)
    {
      ExDebug.Print("dircon", delegate { return "categorizing"; });
      // A null query accepts every user.
      if (categorizerQuery == null || categorizerQuery.CategorizeUser(mailUser))
      {
        categorizationList.Add(mailUser);
      }
    }

    public void CategorizeUnknownUsers(List<MailUser> Users, ICategorizerQuery categorizerQuery)
    {
      List<MailUser> categorizationList = new List<MailUser>();

      //For all users that haven't been categorized, add them to the categorizationList
      foreach (MailUser mailUser in Users)
      {
        // Users with a cached result or a directory entry are skipped. Categorizer must be set,
        // since Lookup is called even when the list is empty.
        if (GetResultState(mailUser) == ConditionCacheState.Unknown && mailUser.DirectoryEntry == null)
        {
          CategorizeUser(categorizationList, mailUser, categorizerQuery);
        }
      }
      Categorizer.Lookup(categorizationList);
    }

    public void CategorizeEnvelope(IEnvelope envelope, CategorizeRequirement requirement, bool alwaysCat, ICategorizerQuery categorizerQuery)
    {
      if (alwaysCat || NeedsCat)
      {
        List<MailUser> categorizationList = new List<MailUser>();

        //Add sender, recipients or leaving To and Cc
        if (SenderCategorizationRequired(requirement))
        {
          // The Sender flag covers both the envelope sender and the message's From user.
          if (GetResultState(envelope.Sender) == ConditionCacheState.Unknown && envelope.Sender.DirectoryEntry == null)
          {
            CategorizeUser(categorizationList, envelope.Sender, categorizerQuery);
          }
          if (GetResultState(envelope.Message.From) == ConditionCacheState.Unknown && envelope.Message.From.DirectoryEntry == null)
          {
            CategorizeUser(categorizationList, envelope.Message.From, categorizerQuery);
          }
        }
        // Recipient uses the envelope's recipients, while To and Cc use the message's own lists.
        if (RecipientCategorizationRequired(requirement))
        {
          foreach (MailUser mailUser in envelope.Recipients)
          {
            if (GetResultState(mailUser) == ConditionCacheState.Unknown && mailUser.DirectoryEntry == null)
            {
              CategorizeUser(categorizationList, mailUser, categorizerQuery);
            }
          }
        }
        if (ToCategorizationRequired(requirement))
        {
          foreach (MailUser mailUser in envelope.Message.To)
          {
            if (GetResultState(mailUser) == ConditionCacheState.Unknown && mailUser.DirectoryEntry == null)
            {
              CategorizeUser(categorizationList, mailUser, categorizerQuery);
            }
          }
        }
        if (CcCategorizationRequired(requirement))
        {
          foreach (MailUser mailUser in envelope.Message.Cc)
          {
            if (GetResultState(mailUser) == ConditionCacheState.Unknown && mailUser.DirectoryEntry == null)
            {
              CategorizeUser(categorizationList, mailUser, categorizerQuery);
            }
          }
        }

        //perform a lookup with the categorizationList
        Categorizer.Lookup(categorizationList);
      }
    }
  }
}
