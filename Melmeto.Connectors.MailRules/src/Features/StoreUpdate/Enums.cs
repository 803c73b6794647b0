using System.ComponentModel;
using Melmeto.Common;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    /// <summary>
    /// What the Sent Items update does with the sender's original copy: DoNotReplace marks the updated copy by
    /// its subject (prepend/append text), Replace marks it as unread.
    /// </summary>
    public enum OriginalMessageMode
    {
        [EnumDescription("Do not replace the original message")]
        DoNotReplace = 0,

        [EnumDescription("Replace the original message")]
        Replace = 1
    }

    /// <summary>
    /// How the copies of a message split by the mail agent (X-MELMETO-MD-BIFURCATION-INSTANCE) update Sent Items.
    /// The settings panel lists the values in this order and casts its SelectedIndex to them.
    /// </summary>
    public enum BifurcationHandlingMode
    {
        [EnumDescription("Keep one copy only")]
        KeepOneCopyOnly = 0,

        [EnumDescription("Update Sent Items with each copy")]
        UpdateFirstBifurcation = 1
    }

    /// <summary>
    /// The category colours Outlook offers; the value is the colour number stored in the mailbox's category list,
    /// the DefaultValue the colour the settings panel shows.
    /// </summary>
    public enum CategoryColor
    {
        [EnumDescription("None"), DefaultValue("#FFFFFF")]
        None = -1,
        [EnumDescription("Red"), DefaultValue("#E7A1A2")]
        Red = 0,
        [EnumDescription("Orange"), DefaultValue("#F9BA89")]
        Orange = 1,
        [EnumDescription("Peach"), DefaultValue("#F7DD8F")]
        Peach = 2,
        [EnumDescription("Yellow"), DefaultValue("#FCFA90")]
        Yellow = 3,
        [EnumDescription("Green"), DefaultValue("#78D168")]
        Green = 4,
        [EnumDescription("Teal"), DefaultValue("#9FDCC9")]
        Teal = 5,
        [EnumDescription("Olive"), DefaultValue("#C6D2B0")]
        Olive = 6,
        [EnumDescription("Blue"), DefaultValue("#9DB7E8")]
        Blue = 7,
        [EnumDescription("Purple"), DefaultValue("#B5A1E2")]
        Purple = 8,
        [EnumDescription("Maroon"), DefaultValue("#DAAEC2")]
        Maroon = 9,
        [EnumDescription("Steel"), DefaultValue("#DAD9DC")]
        Steel = 10,
        [EnumDescription("Dark Steel"), DefaultValue("#6B7994")]
        DarkSteel = 11,
        [EnumDescription("Gray"), DefaultValue("#BFBFBF")]
        Gray = 12,
        [EnumDescription("Dark Gray"), DefaultValue("#6F6F6F")]
        DarkGray = 13,
        [EnumDescription("Black"), DefaultValue("#4F4F4F")]
        Black = 14,
        [EnumDescription("Dark Red"), DefaultValue("#C11A25")]
        DarkRed = 15,
        [EnumDescription("Dark Orange"), DefaultValue("#E2620D")]
        DarkOrange = 16,
        [EnumDescription("Dark Peach"), DefaultValue("#C79930")]
        DarkPeach = 17,
        [EnumDescription("Dark Yellow"), DefaultValue("#B9B300")]
        DarkYellow = 18,
        [EnumDescription("Dark Green"), DefaultValue("#368F2B")]
        DarkGreen = 19,
        [EnumDescription("Dark Teal"), DefaultValue("#329B7A")]
        DarkTeal = 20,
        [EnumDescription("Dark Olive"), DefaultValue("#778B45")]
        DarkOlive = 21,
        [EnumDescription("Dark Blue"), DefaultValue("#2858A5")]
        DarkBlue = 22,
        [EnumDescription("Dark Purple"), DefaultValue("#5C3FA3")]
        DarkPurple = 23,
        [EnumDescription("Dark Maroon"), DefaultValue("#93446B")]
        DarkMaroon = 24
    }
}
