/*
 * Lists the directory object kinds a UI can present, and tags each member with a
 * RecipientTypeDescription attribute that holds the text shown for it. No member has an explicit
 * value, so each member's number is its position counting from zero: AddressList is 0,
 * AirSyncMailboxPolicy is 1, and Unknown, the last, is 50. Adding, removing or reordering a member
 * renumbers every member after it, which matters wherever the numbers are stored or compared
 * instead of the names.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// An extensible enumeration of Active Directory Recipient Objects available
  /// </summary>
  /// <remarks>
  /// To obtain a string formatted description of a recipient, use the <see cref="Melmeto.EnumHelper.GetDescription"/> method passing in the <see cref="ADObjectPresentationType"/>, that will return a 
  /// string that can be displayed or used to populate the contents of a ListBox or ComboBox.
  /// </remarks>
  public enum ADObjectPresentationType
  {

    /// <summary>
    /// The description is free text and need not match the member name, so a display string read
    /// from the attribute is not always a readable form of the name.
    /// </summary>
    [RecipientTypeDescription("Address List")]
    AddressList,
    
    [RecipientTypeDescription("Air Sync Mailbox Policy")]    
    AirSyncMailboxPolicy,

    [RecipientTypeDescription("Auto Attendant")]    
    AutoAttendant,
    
    [RecipientTypeDescription("Conference Room Mailbox")]    
    ConferenceRoomMailbox,

    [RecipientTypeDescription("Mail Contact")]    
    Contact,
    
    [RecipientTypeDescription("Dialing Plan")]    
    DialPlan,

    [RecipientTypeDescription("Distribution Group")]
    DistributionGroup,

    [RecipientTypeDescription("Dynamic Distribution Group")]
    DynamicDL,


    /// <summary>
    /// The ELC members from here through ELCMailboxPolicy use the member name itself as their
    /// description, with no spaces, so these show up in a list exactly as spelled here.
    /// </summary>
    [RecipientTypeDescription("ELCFoldersAllMailboxFolders")]
    ELCFoldersAllMailboxFolders,


    [RecipientTypeDescription("ELCFoldersCalendar")]
    ELCFoldersCalendar,


    [RecipientTypeDescription("ELCFoldersContacts")]
    ELCFoldersContacts,


    [RecipientTypeDescription("ELCFoldersContentSettings")]
    ELCFoldersContentSettings,


    [RecipientTypeDescription("ELCFoldersCustomOrgFolder")]
    ELCFoldersCustomOrgFolder,


    [RecipientTypeDescription("ELCFoldersDeletedItems")]
    ELCFoldersDeletedItems,


    [RecipientTypeDescription("ELCFoldersDrafts")]
    ELCFoldersDrafts,


    [RecipientTypeDescription("ELCFoldersInbox")]
    ELCFoldersInbox,


    [RecipientTypeDescription("ELCFoldersInfoPathForms")]
    ELCFoldersInfoPathForms,


    [RecipientTypeDescription("ELCFoldersJournal")]
    ELCFoldersJournal,


    [RecipientTypeDescription("ELCFoldersJunkEmail")]
    ELCFoldersJunkEmail,


    [RecipientTypeDescription("ELCFoldersNotes")]
    ELCFoldersNotes,


    [RecipientTypeDescription("ELCFoldersOutbox")]
    ELCFoldersOutbox,


    [RecipientTypeDescription("ELCFoldersRSSSubscriptions")]
    ELCFoldersRSSSubscriptions,


    [RecipientTypeDescription("ELCFoldersSentItems")]
    ELCFoldersSentItems,


    [RecipientTypeDescription("ELCFoldersSyncIssues")]
    ELCFoldersSyncIssues,


    [RecipientTypeDescription("ELCFoldersTasks")]
    ELCFoldersTasks,


    [RecipientTypeDescription("ELCMailboxPolicy")]
    ELCMailboxPolicy,


    [RecipientTypeDescription("Equipment Mailbox")]
    EquipmentMailbox,

    [RecipientTypeDescription("Legacy Mailbox")]    
    LegacyMailbox,

    [RecipientTypeDescription("Linked Mailbox")]    
    LinkedMailbox,

    /// <summary>
    /// Mailbox carries the description "User", the same text as the User member, so the two show
    /// the same label and the text alone cannot tell them apart.
    /// </summary>
    [RecipientTypeDescription("User")]    
    Mailbox,


    [RecipientTypeDescription("Mailbox Database")]    
    MailboxDatabase,

    /// <summary>
    /// Contact above shows "Mail Contact" and this member shows "Mail-Enabled Contact", so the two
    /// stay apart in a list.
    /// </summary>
    [RecipientTypeDescription("Mail-Enabled Contact")]    
    MailEnabledContact,

    [RecipientTypeDescription("Mail-Enabled Non Universal Group")]    
    MailEnabledNonUniversalGroup,

    [RecipientTypeDescription("Mail-Enabled Universal Security Group")]    
    MailEnabledUniversalSecurityGroup,

    [RecipientTypeDescription("Mail User")]    
    MailUser,

    [RecipientTypeDescription("Non Universal Group")]    
    NonUniversalGroup,

    [RecipientTypeDescription("Offline Address Book Distribution Point")]    
    OfflineAddressBookDistributionPoint,

    [RecipientTypeDescription("Offline Address List")]    
    OfflineAddressList,
    
    [RecipientTypeDescription("Organizational Unit/Container")]    
    OrganizationalUnit,

    [RecipientTypeDescription("Public Folder")]    
    PublicFolder,

    [RecipientTypeDescription("Public Folder Database")]    
    PublicFolderDatabase,

    /// <summary>
    /// ServerConfiguration shows as "Computer", a label that does not follow from its name.
    /// </summary>
    [RecipientTypeDescription("Computer")]    
    ServerConfiguration,
    
    [RecipientTypeDescription("Shared Mailbox")]    
    SharedMailbox,

    [RecipientTypeDescription("Storage Group")]    
    StorageGroup,

    [RecipientTypeDescription("Universal Messaging Mailbox Policy")]    
    UMMailboxPolicy,

    /// <summary>
    /// The description adds "Mail-Enabled" to the name, while DistributionGroup shows plain
    /// "Distribution Group".
    /// </summary>
    [RecipientTypeDescription("Mail-Enabled Universal Distribution Group")]    
    UniversalDistributionGroup,

    [RecipientTypeDescription("Universal Security Group")]    
    UniversalSecurityGroup,

    [RecipientTypeDescription("User")]    
    User,

    [RecipientTypeDescription("Disabled User")]    
    UserDisabled,

    /// <summary>
    /// Domain and Unknown come after the roughly alphabetical run, so they hold the two highest
    /// values, 49 and 50.
    /// </summary>
    [RecipientTypeDescription("Domain")]
    Domain,

    [RecipientTypeDescription("Unknown")]
    Unknown  
  }

}
