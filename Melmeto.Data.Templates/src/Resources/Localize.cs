/*
 * Returns localized text for named keys. Each static read-only property looks up one fixed key
 * through the class's ResourceManager, using the culture held in resourceCulture. Nothing is
 * computed or cached here, so every read is a fresh lookup and reflects whatever culture
 * resourceCulture holds at that moment. Most keys follow a Group_Member_Kind pattern, where the
 * kind is Category, Description, DisplayName or, for many MailRulesImprint members, Category_SMOE.
 * A caller chooses a member and a kind by choosing a property. No property depends on another, and
 * no call order is required; the only shared state is ResourceManager and resourceCulture.
 */
namespace Melmeto.Data.Templates.Resources
{
    partial class Localize
    {
        /// <summary>
        /// Among the LogicalOperator members, RenderPredicate has only this DisplayName key. Unlike
        /// SecondCondition, TreatContentAsMarkup and TrueContentContent, it has no Category or
        /// Description property, so code that needs those texts for it has no accessor to call.
        /// </summary>
        internal static string LogicalOperator_RenderPredicate_DisplayName
        {
            // Only a getter exists, so the value can't be assigned. Because it is a property and
            // not a const, its value isn't a compile-time constant and can't be written directly
            // as an attribute argument.
            get
            {
                // GetString tries resourceCulture first, then falls back through parent cultures
                // to the neutral resources. For example, with resourceCulture set to fr-CA it
                // tries fr-CA, then fr, then the neutral set, and returns the first entry found
                // under this key. When resourceCulture is null, the calling thread's current UI
                // culture is used instead.
                return ResourceManager.GetString("LogicalOperator_RenderPredicate_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The LogicalOperator members carry Category, Description and DisplayName keys but no
        /// Category_SMOE key, unlike most MailRulesImprint members further down.
        /// </summary>
        internal static string LogicalOperator_SecondCondition_Category
        {
            get
            {
                // The key is a string literal, so renaming the property leaves the key unchanged.
                // If the literal is edited without a matching resource entry, this property
                // returns null at run time instead of failing at compile time.
                return ResourceManager.GetString("LogicalOperator_SecondCondition_Category", resourceCulture);
            }
        }

        /// <summary>
        /// Category, Description and DisplayName for one member are separate entries. A missing
        /// Description does not fall back to the DisplayName or to any other key of the same
        /// member.
        /// </summary>
        internal static string LogicalOperator_SecondCondition_Description
        {
            get
            {
                // GetString returns null when no resource set in the culture chain has this name.
                // Callers that concatenate, measure or compare the text must therefore handle
                // null.
                return ResourceManager.GetString("LogicalOperator_SecondCondition_Description", resourceCulture);
            }
        }

        /// <summary>
        /// Nothing here caches the result, so each read performs a new lookup. A caller reading the
        /// same text in a loop can keep it in a local, as long as resourceCulture does not change
        /// in the meantime.
        /// </summary>
        internal static string LogicalOperator_SecondCondition_DisplayName
        {
            get
            {
                // If an entry under this name exists but holds a non-string object, GetString
                // throws InvalidOperationException rather than returning null.
                return ResourceManager.GetString("LogicalOperator_SecondCondition_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// TreatContentAsMarkup keys follow the same layout: LogicalOperator, TreatContentAsMarkup
        /// and the kind, joined by underscores.
        /// </summary>
        internal static string LogicalOperator_TreatContentAsMarkup_Category
        {
            get
            {
                // Name matching follows the ResourceManager's IgnoreCase setting, which is false
                // by default. In that case, a key differing only in letter case, such as one
                // starting with logicaloperator, would not find this entry.
                return ResourceManager.GetString("LogicalOperator_TreatContentAsMarkup_Category", resourceCulture);
            }
        }

        /// <summary>
        /// This is the description text for TreatContentAsMarkup. Like each key here, it is
        /// resolved when the property is read, not when the class is loaded.
        /// </summary>
        internal static string LogicalOperator_TreatContentAsMarkup_Description
        {
            get
            {
                // If no usable resource set is found for resourceCulture or for the neutral
                // culture, GetString throws MissingManifestResourceException. A null result only
                // occurs when the name is missing from sets that do load.
                return ResourceManager.GetString("LogicalOperator_TreatContentAsMarkup_Description", resourceCulture);
            }
        }

        /// <summary>
        /// The display text for TreatContentAsMarkup is read under its own key, independent of the
        /// Category and Description entries above it.
        /// </summary>
        internal static string LogicalOperator_TreatContentAsMarkup_DisplayName
        {
            get
            {
                return ResourceManager.GetString("LogicalOperator_TreatContentAsMarkup_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The member segment TrueContentContent is used as it stands in all three of its keys. The
        /// property name and the literal must stay in step, since only the literal decides which
        /// entry is read.
        /// </summary>
        internal static string LogicalOperator_TrueContentContent_Category
        {
            get
            {
                // resourceCulture is read on each call. Assigning a new culture to it changes the
                // text returned by every later read of every property in this class, not only this
                // one.
                return ResourceManager.GetString("LogicalOperator_TrueContentContent_Category", resourceCulture);
            }
        }

        internal static string LogicalOperator_TrueContentContent_Description
        {
            get
            {
                return ResourceManager.GetString("LogicalOperator_TrueContentContent_Description", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last LogicalOperator accessor; the MailRulesImprint keys start with the next
        /// property.
        /// </summary>
        internal static string LogicalOperator_TrueContentContent_DisplayName
        {
            get
            {
                return ResourceManager.GetString("LogicalOperator_TrueContentContent_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// MailRulesImprint members mostly come in sets of four keys. For City they are
        /// MailRulesImprint_City_Category, MailRulesImprint_City_Category_SMOE,
        /// MailRulesImprint_City_Description and MailRulesImprint_City_DisplayName, each read by
        /// its own property.
        /// </summary>
        internal static string MailRulesImprint_City_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_City_Category", resourceCulture);
            }
        }

        /// <summary>
        /// The _SMOE key is an entry separate from the plain Category key. If it is absent, this
        /// property returns null rather than the MailRulesImprint_City_Category text, because
        /// GetString treats the suffix as an ordinary part of the name.
        /// </summary>
        internal static string MailRulesImprint_City_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_City_Category_SMOE", resourceCulture);
            }
        }

        /// <summary>
        /// City has only one Description and one DisplayName accessor. Whichever Category variant a
        /// caller picks, these two texts are the same.
        /// </summary>
        internal static string MailRulesImprint_City_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_City_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_City_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_City_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// CompanyName follows the City layout exactly: plain Category, Category_SMOE, Description
        /// and DisplayName, in that order.
        /// </summary>
        internal static string MailRulesImprint_CompanyName_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CompanyName_Category", resourceCulture);
            }
        }

        /// <summary>
        /// This _SMOE accessor differs from its plain counterpart only by the suffix on the key
        /// literal, so both must be kept in step when the member segment is renamed.
        /// </summary>
        internal static string MailRulesImprint_CompanyName_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CompanyName_Category_SMOE", resourceCulture);
            }
        }

        /// <summary>
        /// This property always uses the shared resourceCulture. A caller wanting the CompanyName
        /// description in another culture, without changing that field, would have to call
        /// GetString with its own culture.
        /// </summary>
        internal static string MailRulesImprint_CompanyName_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CompanyName_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CompanyName_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CompanyName_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// CountryCode and CountryString are distinct members, each with its own four keys. Their
        /// texts are looked up independently, and neither stands in for the other when one is
        /// missing.
        /// </summary>
        internal static string MailRulesImprint_CountryCode_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryCode_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CountryCode_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryCode_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CountryCode_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryCode_Description", resourceCulture);
            }
        }

        /// <summary>
        /// If resourceCulture names a culture that has no entry for this key but the neutral set
        /// has one, the neutral text is returned. A partly translated culture therefore shows mixed
        /// languages rather than nulls.
        /// </summary>
        internal static string MailRulesImprint_CountryCode_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryCode_DisplayName", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CountryString_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryString_Category", resourceCulture);
            }
        }

        /// <summary>
        /// This is the Category_SMOE variant for CountryString. Its own resource entry must exist
        /// for it to return text, even when the plain CountryString Category entry is present.
        /// </summary>
        internal static string MailRulesImprint_CountryString_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryString_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CountryString_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryString_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_CountryString_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_CountryString_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// Department uses the same four kinds as the other contact members in this group.
        /// </summary>
        internal static string MailRulesImprint_Department_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Department_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Department_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Department_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Department_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Department_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Department_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Department_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// For the member named Description, the kind suffix can repeat the word. This accessor
        /// reads MailRulesImprint_Description_Category, while two properties down the key becomes
        /// MailRulesImprint_Description_Description.
        /// </summary>
        internal static string MailRulesImprint_Description_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Description_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Description_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Description_Category_SMOE", resourceCulture);
            }
        }

        /// <summary>
        /// Here the member segment is Description and the kind is Description, giving the doubled
        /// key. Collapsing it to a single Description would look up a different, non-existent name
        /// and return null.
        /// </summary>
        internal static string MailRulesImprint_Description_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Description_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Description_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Description_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The member named DisplayName works the same way as Description. Its Category key is
        /// MailRulesImprint_DisplayName_Category, and its own display text sits under a key ending
        /// in DisplayName_DisplayName.
        /// </summary>
        internal static string MailRulesImprint_DisplayName_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_DisplayName_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_DisplayName_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_DisplayName_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_DisplayName_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_DisplayName_Description", resourceCulture);
            }
        }

        /// <summary>
        /// The first DisplayName in this key is the member and the second is the kind. Both parts
        /// are required for the lookup to match.
        /// </summary>
        internal static string MailRulesImprint_DisplayName_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_DisplayName_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// EmailAddress keys follow the four-kind layout, with no extra kinds beyond those used
        /// elsewhere in the group.
        /// </summary>
        internal static string MailRulesImprint_EmailAddress_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_EmailAddress_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_EmailAddress_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_EmailAddress_Category_SMOE", resourceCulture);
            }
        }

        /// <summary>
        /// Every EmailAddress accessor reads resourceCulture at call time. Switching cultures
        /// between reading the Category and this Description can return texts from two languages.
        /// </summary>
        internal static string MailRulesImprint_EmailAddress_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_EmailAddress_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_EmailAddress_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_EmailAddress_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The ExtensionAttribute members run 1, 10 to 15, then 2 to 9, because the properties are
        /// in alphabetical order that ignores case and ranks the underscore before digits. So
        /// ExtensionAttribute1_ precedes ExtensionAttribute10, and ExtensionAttribute15 precedes
        /// ExtensionAttribute2. Declaration order has no effect on behavior.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute1_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute1_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute1_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute1_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute1_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute1_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute1_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute1_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute10 shares its first nineteen characters with ExtensionAttribute1.
        /// MailRulesImprint_ExtensionAttribute1_Category and
        /// MailRulesImprint_ExtensionAttribute10_Category are different entries, so the full number
        /// must stay in the literal.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute10_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute10_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute10_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute10_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute10_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute10_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute10_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute10_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// Each numbered attribute from 1 to 15 has exactly the four kinds. Counted together, the
        /// ExtensionAttribute block holds sixty accessors.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute11_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute11_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute11_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute11_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute11_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute11_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute11_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute11_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The number is part of the member segment, not an argument. No property here takes an
        /// attribute number, so getting the text for ExtensionAttribute12 means naming this
        /// property directly.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute12_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute12_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute12_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute12_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute12_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute12_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute12_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute12_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute13 follows the same pattern. A typo in the number inside the literal
        /// would silently read another attribute's text, or null, without any compile error.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute13_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute13_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute13_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute13_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute13_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute13_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute13_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute13_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// The key for ExtensionAttribute14's Category is built only from the literal below; the
        /// property name plays no part in the lookup.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute14_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute14_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute14_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute14_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute14_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute14_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute14_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute14_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute15 is the highest number that has accessors here.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute15_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute15_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute15_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute15_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute15_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute15_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute15_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute15_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute2 follows ExtensionAttribute15 only because of the alphabetical order.
        /// Its keys are laid out like those of each other numbered attribute.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute2_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute2_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute2_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute2_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute2_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute2_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute2_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute2_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// For ExtensionAttribute3, as for the others, the Category and Category_SMOE texts can
        /// differ per culture, since each is its own resource entry.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute3_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute3_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute3_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute3_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute3_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute3_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute3_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute3_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute4's four keys resolve through the same culture fallback as every other
        /// property in the class.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute4_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute4_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute4_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute4_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute4_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute4_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute4_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute4_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// Reading ExtensionAttribute5's Category before or after its Description makes no
        /// difference to either result, because the getters share no state beyond ResourceManager
        /// and resourceCulture.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute5_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute5_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute5_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute5_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute5_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute5_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute5_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute5_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute6 keeps the same layout, so tooling that builds keys from the member
        /// name plus a kind suffix would produce these literals.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute6_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute6_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute6_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute6_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute6_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute6_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute6_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute6_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute7's texts return null for any culture chain in which none of the sets
        /// has these names.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute7_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute7_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute7_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute7_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute7_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute7_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute7_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute7_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// For ExtensionAttribute8, as elsewhere, adding a resource entry alone gives no accessor;
        /// a property with a matching literal is also needed.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute8_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute8_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute8_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute8_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute8_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute8_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute8_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute8_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ExtensionAttribute9 closes the numbered block, and the remaining MailRulesImprint
        /// members resume plain alphabetical order.
        /// </summary>
        internal static string MailRulesImprint_ExtensionAttribute9_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute9_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute9_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute9_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute9_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute9_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ExtensionAttribute9_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ExtensionAttribute9_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// False has only a DisplayName key, with no Category, Category_SMOE or Description entry.
        /// It is the only MailRulesImprint member here with a single key.
        /// </summary>
        internal static string MailRulesImprint_False_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_False_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// Fax returns to the full four-key layout after the single-key False member.
        /// </summary>
        internal static string MailRulesImprint_Fax_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Fax_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Fax_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Fax_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Fax_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Fax_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Fax_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Fax_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// FirstName's four keys are independent of LastName and Initials, which are read further
        /// down under their own names.
        /// </summary>
        internal static string MailRulesImprint_FirstName_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_FirstName_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_FirstName_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_FirstName_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_FirstName_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_FirstName_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_FirstName_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_FirstName_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// HomePhone's texts are looked up separately from IpPhone's, even though both members sit
        /// in this group.
        /// </summary>
        internal static string MailRulesImprint_HomePhone_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_HomePhone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_HomePhone_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_HomePhone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_HomePhone_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_HomePhone_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_HomePhone_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_HomePhone_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// Initials has all four kinds, including Category_SMOE.
        /// </summary>
        internal static string MailRulesImprint_Initials_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Initials_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Initials_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Initials_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Initials_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Initials_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Initials_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_Initials_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// IPAddress has Category, Description and DisplayName but no Category_SMOE key. A caller
        /// that always asks for the _SMOE variant has no property to call for this member.
        /// </summary>
        internal static string MailRulesImprint_IPAddress_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IPAddress_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_IPAddress_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IPAddress_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_IPAddress_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IPAddress_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// IpPhone is a separate member from IPAddress. Unlike IPAddress, it does have a
        /// Category_SMOE entry, read two properties below.
        /// </summary>
        internal static string MailRulesImprint_IpPhone_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IpPhone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_IpPhone_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IpPhone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_IpPhone_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IpPhone_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_IpPhone_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_IpPhone_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// JobTitle keys follow the four-kind layout.
        /// </summary>
        internal static string MailRulesImprint_JobTitle_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JobTitle_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JobTitle_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JobTitle_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JobTitle_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JobTitle_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JobTitle_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JobTitle_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// JPEGPhoto comes after JobTitle because the ordering ignores case: comparing the two
        /// names, o ranks before P once case is set aside.
        /// </summary>
        internal static string MailRulesImprint_JPEGPhoto_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JPEGPhoto_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JPEGPhoto_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JPEGPhoto_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JPEGPhoto_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JPEGPhoto_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_JPEGPhoto_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_JPEGPhoto_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// LastName has the usual four accessors; its Category_SMOE entry is read independently of
        /// FirstName's.
        /// </summary>
        internal static string MailRulesImprint_LastName_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_LastName_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_LastName_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_LastName_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_LastName_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_LastName_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_LastName_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_LastName_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ManagerDisplayName is one member segment. Its display text sits under
        /// MailRulesImprint_ManagerDisplayName_DisplayName, and it shares no key with the
        /// DisplayName member above.
        /// </summary>
        internal static string MailRulesImprint_ManagerDisplayName_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerDisplayName_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerDisplayName_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerDisplayName_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerDisplayName_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerDisplayName_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerDisplayName_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerDisplayName_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// ManagerEmail is separate from EmailAddress, and each has its own Category,
        /// Category_SMOE, Description and DisplayName entries.
        /// </summary>
        internal static string MailRulesImprint_ManagerEmail_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerEmail_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerEmail_Category_SMOE
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerEmail_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerEmail_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerEmail_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ManagerEmail_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_ManagerEmail_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// From MessageAttachmentCount to the end, each Message member has Category, Description
        /// and DisplayName but no Category_SMOE key.
        /// </summary>
        internal static string MailRulesImprint_MessageAttachmentCount_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentCount_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentCount_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentCount_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentCount_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentCount_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// MessageAttachmentNames has the same three kinds as MessageAttachmentCount.
        /// </summary>
        internal static string MailRulesImprint_MessageAttachmentNames_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentNames_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentNames_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentNames_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentNames_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentNames_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// MessageAttachmentSize's keys are distinct from those of
        /// MessageAttachmentSizeGreaterThanZero, although one name is a prefix of the other.
        /// </summary>
        internal static string MailRulesImprint_MessageAttachmentSize_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSize_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentSize_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSize_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentSize_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSize_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// MessageAttachmentSizeGreaterThanZero is its own member with its own three keys. It sorts
        /// after MessageAttachmentSize because the underscore there ranks before the letter G.
        /// </summary>
        internal static string MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageAttachmentSizeGreaterThanZero_DisplayName
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageAttachmentSizeGreaterThanZero_DisplayName", resourceCulture);
            }
        }

        /// <summary>
        /// MessageCCRecipients is the last member. Adding a new text means adding both a resource
        /// entry and a property whose literal matches it exactly.
        /// </summary>
        internal static string MailRulesImprint_MessageCCRecipients_Category
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageCCRecipients_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageCCRecipients_Description
        {
            get
            {
                return ResourceManager.GetString("MailRulesImprint_MessageCCRecipients_Description", resourceCulture);
            }
        }

        internal static string MailRulesImprint_MessageCCRecipients_DisplayName
        {
            get
            {
                // As with every accessor here, the result is whatever GetString finds for this
                // exact name and resourceCulture at the moment of the call.
                return ResourceManager.GetString("MailRulesImprint_MessageCCRecipients_DisplayName", resourceCulture);
            }
        }
    }
}
