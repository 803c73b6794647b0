/*
 * Runs three scheduled maintenance jobs on the suspicious-mail store, chosen by job GUID in
 * IFeatureMaintenance.Execute. The retention job reads the period from the capability Settings and
 * deletes older messages together with their attachments. The statistics update stores its last
 * run time in the registry under Jobs, in a subkey named by the job id, and passes the previous
 * time to the data context. Consolidation resolves each sender through the directory and adds its
 * counts to the entry for the user's primary address. It then writes the negated counts to the
 * sender's own entry, commits, and purges.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Microsoft.Win32;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase
{
  [Implements(typeof(EvidenceDatabaseConfiguration))]
  public class EvidenceDatabaseImplementation
    : FeatureImplementationBase, IFeatureMaintenance
  {
    #region Supplementory Types

    /// <summary>
    /// Caches directory lookups by SMTP proxy address, ignoring case, so later senders belonging to
    /// the same user are resolved without another directory query.
    /// </summary>
    private class UserAddressMap
    {
      readonly string m_SmtpAddressTypePrefix;
      Dictionary<string, LocalDirectoryEntry> m_AddressMap
        = new Dictionary<string, LocalDirectoryEntry>(StringComparer.OrdinalIgnoreCase);
      readonly string m_SmtpAddressType = EnumDescriptionAttribute.GetDescription(MailSystemType.SMTP);

      public UserAddressMap()
      {
        // The prefix is the SMTP type description followed by a colon, which is how SMTP proxy
        // addresses are matched and stripped below.
        m_SmtpAddressTypePrefix = m_SmtpAddressType + ":";
      }

      public LocalDirectoryEntry FindUser(string address)
      {
        LocalDirectoryEntry currentUserEntry;
        // On a cache miss the directory is queried for the address; if it is found, every SMTP
        // proxy address of that entry is mapped to the same entry.
        if (!m_AddressMap.TryGetValue(address, out currentUserEntry))
        {
          currentUserEntry = LocalDirectoryEntry.Create(
            m_SmtpAddressType, address, new StringCollection { DirectoryAttributes.ProxyAddresses });
          if (currentUserEntry != null)
          {
            IList<object> currentAddresses = (List<object>)currentUserEntry.PropertyValues[DirectoryAttributes.ProxyAddresses];
            if (currentAddresses != null)
            {
              foreach (string item in currentAddresses)
              {
                if (item.StartsWith(m_SmtpAddressTypePrefix, StringComparison.OrdinalIgnoreCase))
                {
                  // The text after the prefix is trimmed before it becomes a key, so surrounding
                  // spaces do not stop later matches.
                  String smtpAddress = item.Substring(m_SmtpAddressTypePrefix.Length).Trim();
                  m_AddressMap.Add(smtpAddress ,currentUserEntry);
                }
              }
            }
          }
        }
        // Null comes back when the directory has no entry, and nothing is cached in that case, so
        // the same unknown address is queried again each time it appears.
        return currentUserEntry;
      }
    }

    private enum EvidenceJobs
    {
      Unknown,
      DatabaseMaintenance,
      StatisticsMaintenance,
      StatisticsConsolidation
    }

    #endregion
    private const string keyJobs = "Jobs";
    private const string valueLastRunStatisticsMaintenance = "LastRunStatisticsMaintenance";

    #region Static Members

    private readonly static Guid s_DatabaseMaintenanceId = new Guid(0xC0045C54, 0xE0C4, 0x47D9, 0x98, 0xBE, 0xD8, 0xD6, 0x19, 0x14, 0xE2, 0x5B);
    private readonly static Guid s_StatisticsMaintenanceId = new Guid("{864A4985-A315-4381-A401-FE37915D7C70}");
    private readonly static Guid s_StatisticsConsolidationId = new Guid("5DC4DC82-41B8-426D-BBF5-1C767CF1316B");
    private readonly static IDictionary<Guid, EvidenceJobs> s_KnownJobs;
    

    /// <summary>
    /// Opens or creates Jobs under the product's local-machine root. The root is disposed here, but
    /// the returned subkey stays open and the caller must dispose it.
    /// </summary>
    private static RegistryKey JobsKey
    {
      get
      {
        using (RegistryKey localMachine = Information.LocalMachineRegistryRoot)
        {
          return localMachine.CreateSubKey(keyJobs);
        }
      }
    }

    private static RegistryKey StatisticsMaintenanceKey
    {
      get
      {
        using (RegistryKey jobsKey = JobsKey)
        {
          // The "P" format writes the GUID with hyphens inside parentheses, and that text is the
          // subkey name.
          return jobsKey.CreateSubKey(s_StatisticsMaintenanceId.ToString("P"));
        }
      }
    }

    /// <summary>
    /// Maps each job GUID to its job kind. No id maps to Unknown, and Execute ignores ids that are
    /// not in this map.
    /// </summary>
    static EvidenceDatabaseImplementation()
    {
      IDictionary<Guid, EvidenceJobs> knownJobs = new Dictionary<Guid, EvidenceJobs>();
      knownJobs.Add(s_DatabaseMaintenanceId, EvidenceJobs.DatabaseMaintenance);
      knownJobs.Add(s_StatisticsMaintenanceId, EvidenceJobs.StatisticsMaintenance);
      knownJobs.Add(s_StatisticsConsolidationId, EvidenceJobs.StatisticsConsolidation);

      s_KnownJobs = knownJobs;
    }
    #endregion
    
    private Settings Settings
    {
      get
      {
        // Resolved through the parent connector's image-analyzer capability on every access.
        return (Feature.Parent as Connector).Capabilities[Settings.IACapabilityId].Settings as Settings;
      }
    }

    /// <summary>
    /// Returns null when the value is missing or cannot be parsed, and UpdateMessageStatistics
    /// treats that as a first run.
    /// </summary>
    private static DateTime? GetLastStatisticsUpdateDate()
    {
      using (RegistryKey key = StatisticsMaintenanceKey)
      {
        DateTime? result = null;
        object dateValue = key.GetValue(valueLastRunStatisticsMaintenance);

        DateTime parsedDate;
        if (dateValue != null && DateTime.TryParse(dateValue.ToString(), out parsedDate))
        {
          result = parsedDate;
        }
        return result;
      }
    }

    private static void UpdateMessageStatistics(Operation operation)
    {
      operation.Info("Updating message statistics");
      using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
      {
        DateTime? lastUpdateTime = GetLastStatisticsUpdateDate();
        DateTime updateStartTime = DateTime.Now;
        // On a first run no statistics update is made; only the timestamp is recorded, so the next
        // run updates from this point on.
        if (lastUpdateTime.HasValue)
        {
          context.UpdateMessageStatistics(lastUpdateTime.Value);
        }
        // The stamp is written even when no update ran, and it is taken before the update call.
        SetLastStatisticsUpdateDate(updateStartTime);
      }
    }

    private static void SetLastStatisticsUpdateDate(DateTime dateTime)
    {
      using (RegistryKey key = StatisticsMaintenanceKey)
      {
        // The "o" round-trip format keeps fractional seconds and the DateTime kind, so
        // GetLastStatisticsUpdateDate can parse the value back.
        key.SetValue(valueLastRunStatisticsMaintenance, dateTime.ToString("o"));
      }
    }

    private void ApplyDatabaseRetentionPolicy(Operation operation)
    {
      uint retentionPeriod = Settings.RetentionPeriod;
      operation.Info(String.Format("Applying evidence retention policy of {0} day(s)", retentionPeriod));

      // Unary minus on the uint promotes it to long, so the negation cannot wrap. For a 30-day
      // period, minTime is midnight at the start of the day 30 days ago; after one second is
      // subtracted it becomes 23:59:59 of the day before that. A period of 0 gives one second
      // before today's midnight.
      DateTime minTime = DateTime.Now.AddDays(-retentionPeriod).Date;
      // deletion date is inclusive, so remove a second
      minTime = minTime.AddSeconds(-1);

      using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
      {
        IList<ISuspiciousMessage> messages = context.GetRecordedMessages(null, minTime);
        foreach (ISuspiciousMessage message in messages)
        {
          // Attachments are deleted before their message, and every deletion is saved by the
          // single Commit after the loop.
          foreach (ISuspiciousMessageAttachment a in message.Attachments)
          {
            a.Delete();
          }
          message.Delete();
        }
        context.Commit();
      }
    }

    private void ConsolidateMessageStatistics(Operation operation)
    {
      operation.Info("Consolidating message statistics");
      using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
      {
        IList<IMessageStatistics> userStats = context.GetMessageStatistics();
        UserAddressMap addressMap = new UserAddressMap();
        Dictionary<string, IMessageStatistics> primaryEntries
          = new Dictionary<string, IMessageStatistics>(StringComparer.OrdinalIgnoreCase);

        MessageStatisticPeriod[] periods =
          (MessageStatisticPeriod[])Enum.GetValues(typeof(MessageStatisticPeriod));
        MessageStatisticType[] statTypes =
          (MessageStatisticType[])Enum.GetValues(typeof(MessageStatisticType));

        foreach (IMessageStatistics statsEntry in userStats)
        {
          // Senders with no directory entry are left unchanged.
          LocalDirectoryEntry currentUserEntry = addressMap.FindUser(statsEntry.Sender);
          if (currentUserEntry != null)
          {
            // get stats entry from dictionary where primary mail address is 'Sender'
            IMessageStatistics primaryEntry = GetPrimaryMailAddressStatisticsEntry(context, primaryEntries, currentUserEntry);
            // When the sender's entry is the primary entry object itself, nothing is moved.
            if (!ReferenceEquals(primaryEntry, statsEntry))
            {
              // if primary entity exists and current entity is not primary entity, then consolidate
              foreach (MessageStatisticPeriod period in periods)
              {
                foreach (MessageStatisticType statType in statTypes)
                {
                  // Example: the primary entry holds 5 for this period and type and the sender
                  // entry holds 3. The primary becomes 8 and the sender entry is written as -3.
                  int currentValue = primaryEntry[period, statType];
                  int deltaValue = statsEntry[period, statType];
                  // add counts to primary entry
                  primaryEntry[period, statType] = currentValue + deltaValue;
                  // 'zero out' current entity so that it will be removed after the consolidation is complete
                  statsEntry[period, statType] = -deltaValue;
                }
              }
              foreach (MessageStatisticType statType in statTypes)
              {
                // Totals are moved the same way as the per-period counts: added to the primary
                // entry and negated on the sender's entry.
                primaryEntry.SetTotal(statType, primaryEntry.GetTotal(statType) + statsEntry.GetTotal(statType));
                statsEntry.SetTotal(statType, -statsEntry.GetTotal(statType));
              }
            }
          }
        }
        // The commit comes before PurgeMessageStatistics so that the consolidated counts are
        // stored before the purge runs.
        context.Commit();
        context.PurgeMessageStatistics();
      }
    }

    /// <summary>
    /// Gets the statistics entry for the user's Mail address from the cache (keyed without case),
    /// the context, or a new record, in that order. It adds the entry to the cache once, so every
    /// alias of the user in this run adds to the same object.
    /// </summary>
    private static IMessageStatistics GetPrimaryMailAddressStatisticsEntry(ISuspiciousMessageDataContext context, Dictionary<string, IMessageStatistics> primaryEntries, LocalDirectoryEntry currentUserEntry)
    {
      IMessageStatistics primaryEntry;
      if (!primaryEntries.TryGetValue(currentUserEntry.Mail, out primaryEntry))
      {
        primaryEntry = context.FindMessageStatistics(currentUserEntry.Mail);
        if (primaryEntry == null)
        {
          primaryEntry = context.CreateMessageStatistics(currentUserEntry.Mail);
        }
        else if (!primaryEntry.IsModified)
        {
          // we may have loaded this entry for another user, so refresh
          primaryEntry.Reset();
        }
        primaryEntries.Add(currentUserEntry.Mail, primaryEntry);
      }
      return primaryEntry;
    }

    /// <summary>
    /// The feature has nothing to execute on its own; its work is done by the maintenance jobs.
    /// </summary>
    protected override void ExecuteImpl()
    {
    }

    #region Implementation of IFeatureMaintenance

    void IFeatureMaintenance.Execute(JobDefinition jobDefinition, Operation operation)
    {
      EvidenceJobs jobType;
      // A job id that is not in s_KnownJobs does nothing and logs nothing.
      if (s_KnownJobs.TryGetValue(jobDefinition.Id, out jobType))
      {
        switch (jobType)
        {
          case EvidenceJobs.DatabaseMaintenance:
            ApplyDatabaseRetentionPolicy(operation);
            break;
          case EvidenceJobs.StatisticsMaintenance:
            UpdateMessageStatistics(operation);
            break;
          case EvidenceJobs.StatisticsConsolidation:
            ConsolidateMessageStatistics(operation);
            break;
          default:
            operation.Warning(
              String.Format("Unexpected job type {0} for job definition {1}",
                            jobType, jobDefinition.Id));
            break;
        }
      }
    }

    #endregion
  }
}
