using Melmeto.DirectoryServices.Resources;

namespace Melmeto.DirectoryServices 
{
	/// <summary>
	/// These numbers must match the ADSI ADS_NAME_INITTYPE constants (domain 1, server 2, global
	/// catalog 3), so members must not be renumbered or reordered.
	/// </summary>
	internal enum ADS_NAME_INITTYPE_ENUM
	{
		ADS_NAME_INITTYPE_DOMAIN = 1,
		ADS_NAME_INITTYPE_SERVER = 2,
		ADS_NAME_INITTYPE_GC = 3
	}


	/// <summary>
	/// Enumeration of Active Directory object presentation types.
	/// </summary>
	public enum ADObjectPresentationType
	{
		/// <summary>
		/// The address list recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_AddressList_RecipientTypeDescription")]
		AddressList,

		/// <summary>
		/// The airsync mailbox policy recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_AirSyncMailboxPolicy_RecipientTypeDescription")]
		AirSyncMailboxPolicy,

		/// <summary>
		/// The auto attendant recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_AutoAttendant_RecipientTypeDescription")]
		AutoAttendant,

		/// <summary>
		/// The conference room mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ConferenceRoomMailbox_RecipientTypeDescription")]
		ConferenceRoomMailbox,

		/// <summary>
		/// The contact recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_Contact_RecipientTypeDescription")]
		Contact,

		/// <summary>
		/// The dial plan recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_DialPlan_RecipientTypeDescription")]
		DialPlan,

		/// <summary>
		/// The distribution group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_DistributionGroup_RecipientTypeDescription")]
		DistributionGroup,

		/// <summary>
		/// The dynamic DL recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_DynamicDL_RecipientTypeDescription")]
		DynamicDL,

		/// <summary>
		/// The ELC folders all mailbox folders recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersAllMailboxFolders_RecipientTypeDescription")]
		ELCFoldersAllMailboxFolders,

		/// <summary>
		/// The ELC folders calendar recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersCalendar_RecipientTypeDescription")]
		ELCFoldersCalendar,

		/// <summary>
		/// The ELC folders contacts recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersContacts_RecipientTypeDescription")]
		ELCFoldersContacts,

		/// <summary>
		/// The ELC folders content settings recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersContentSettings_RecipientTypeDescription")]
		ELCFoldersContentSettings,

		/// <summary>
		/// The ELC folders custom org folder recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersCustomOrgFolder_RecipientTypeDescription")]
		ELCFoldersCustomOrgFolder,

		/// <summary>
		/// The ELC folders deleted items recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersDeletedItems_RecipientTypeDescription")]
		ELCFoldersDeletedItems,

		/// <summary>
		/// The ELC folders drafts recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersDrafts_RecipientTypeDescription")]
		ELCFoldersDrafts,

		/// <summary>
		/// The ELC folders inbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersInbox_RecipientTypeDescription")]
		ELCFoldersInbox,

		/// <summary>
		/// The ELC folders info path forms recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersInfoPathForms_RecipientTypeDescription")]
		ELCFoldersInfoPathForms,

		/// <summary>
		/// The ELC folders journal recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersJournal_RecipientTypeDescription")]
		ELCFoldersJournal,

		/// <summary>
		/// The ELC folders junk email recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersJunkEmail_RecipientTypeDescription")]
		ELCFoldersJunkEmail,

		/// <summary>
		/// The ELC folders notes recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersNotes_RecipientTypeDescription")]
		ELCFoldersNotes,

		/// <summary>
		/// The ELC folders outbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersOutbox_RecipientTypeDescription")]
		ELCFoldersOutbox,

		/// <summary>
		/// The ELC folders RSS subscriptions recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersRSSSubscriptions_RecipientTypeDescription")]
		ELCFoldersRSSSubscriptions,

		/// <summary>
		/// The ELC folders sent items recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersSentItems_RecipientTypeDescription")]
		ELCFoldersSentItems,

		/// <summary>
		/// The ELC folders sync issues recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersSyncIssues_RecipientTypeDescription")]
		ELCFoldersSyncIssues,

		/// <summary>
		/// The ELC folders tasks recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCFoldersTasks_RecipientTypeDescription")]
		ELCFoldersTasks,

		/// <summary>
		/// The ELC mailbox policy recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ELCMailboxPolicy_RecipientTypeDescription")]
		ELCMailboxPolicy,

		/// <summary>
		/// The equipment mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_EquipmentMailbox_RecipientTypeDescription")]
		EquipmentMailbox,

		/// <summary>
		/// The legacy mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_LegacyMailbox_RecipientTypeDescription")]
		LegacyMailbox,

		/// <summary>
		/// The linked mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_LinkedMailbox_RecipientTypeDescription")]
		LinkedMailbox,

		/// <summary>
		/// The mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_Mailbox_RecipientTypeDescription")]
		Mailbox,

		/// <summary>
		/// The mailbox database recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_MailboxDatabase_RecipientTypeDescription")]
		MailboxDatabase,

		/// <summary>
		/// The mail enabled contact recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_MailEnabledContact_RecipientTypeDescription")]
		MailEnabledContact,

		/// <summary>
		/// The mail enabled non universal group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_MailEnabledNonUniversalGroup_RecipientTypeDescription")]
		MailEnabledNonUniversalGroup,

		/// <summary>
		/// The mail enabled universal security group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_MailEnabledUniversalSecurityGroup_RecipientTypeDescription")]
		MailEnabledUniversalSecurityGroup,

		/// <summary>
		/// The mail user recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_MailUser_RecipientTypeDescription")]
		MailUser,

		/// <summary>
		/// The non universal group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_NonUniversalGroup_RecipientTypeDescription")]
		NonUniversalGroup,

		/// <summary>
		/// The offline address book distribution point recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_OfflineAddressBookDistributionPoint_RecipientTypeDescription")]
		OfflineAddressBookDistributionPoint,

		/// <summary>
		/// The offline address list recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_OfflineAddressList_RecipientTypeDescription")]
		OfflineAddressList,

		/// <summary>
		/// The organizational unit recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_OrganizationalUnit_RecipientTypeDescription")]
		OrganizationalUnit,

		/// <summary>
		/// The public folder recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_PublicFolder_RecipientTypeDescription")]
		PublicFolder,

		/// <summary>
		/// The public folder database recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_PublicFolderDatabase_RecipientTypeDescription")]
		PublicFolderDatabase,

		/// <summary>
		/// The server configuration recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_ServerConfiguration_RecipientTypeDescription")]
		ServerConfiguration,

		/// <summary>
		/// The shared mailbox recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_SharedMailbox_RecipientTypeDescription")]
		SharedMailbox,

		/// <summary>
		/// The storage group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_StorageGroup_RecipientTypeDescription")]
		StorageGroup,

		/// <summary>
		/// The UM mailbox policy recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_UMMailboxPolicy_RecipientTypeDescription")]
		UMMailboxPolicy,

		/// <summary>
		/// The universal distribution group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_UniversalDistributionGroup_RecipientTypeDescription")]
		UniversalDistributionGroup,

		/// <summary>
		/// The universal security group recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_UniversalSecurityGroup_RecipientTypeDescription")]
		UniversalSecurityGroup,

		/// <summary>
		/// The user recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_User_RecipientTypeDescription")]
		User,

		/// <summary>
		/// The user disabled recipient type description.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_UserDisabled_RecipientTypeDescription")]
		UserDisabled,

		/// <summary>
		/// Domain.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_Domain_RecipientTypeDescription")]
		Domain,

		/// <summary>
		/// Unknown.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_Unknown_RecipientTypeDescription")]
		Unknown,

		/// <summary>
		/// Built in object or group.
		/// </summary>
		[LocalizedRecipientTypeDescription(typeof(ADObjectPresentationType), "ADObjectPresentationType_Builtin_RecipientTypeDescription")]
		Builtin
	}
}
