/*
 * Shared UI types: options for listing enum descriptions, the data types, comparison operators,
 * depth and summary layout used by validation, and progress dialog flags. It also declares the
 * contracts for a splash-form manager that reports progress and raises events around a duration,
 * and for toolbox tabs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.Imaging;
using DevComponents.DotNetBar.SuperGrid;

namespace Melmeto.Common.UI
{
    public enum EnumDescriptionOption
    {
        All,
        ExcludeEmpty
    }

    public enum ValidationDataType
    {
        Currency,
        Date,
        Double,
        Integer,
        String
    }

    public enum ValidationCompareOperator
    {
        DataTypeCheck,
        Equal,
        GreaterThan,
        GreaterThanEqual,
        LessThan,
        LessThanEqual,
        NotEqual
    }

    public enum ValidationDepth
    {
        ContainerOnly,
        All
    }

    public enum ValidationSummaryDisplayMode
    {
        List, 
        BulletList, 
        SingleParagraph, 
        Simple
    }

    /// <summary>
    /// Each value except Normal is a single bit, so flags combine with |; for example, Modal |
    /// NoTime is 0x5. Normal is 0 and means that no flag is set.
    /// </summary>
    [Flags]
    public enum ProgressDialogFlags : uint
    {
        Normal = 0x00000000,
        Modal = 0x00000001,
        AutoTime = 0x00000002,
        NoTime = 0x00000004,
        NoMinimize = 0x00000008,
        NoProgressBar = 0x00000010,
        // Flags of BackgroundWorkerWithProgress's dialog, under the names its callers use.
        CanCancel = 0x00000020,
        CanAbort = CanCancel,
        Marquee = 0x00000040,
        ProgressBarVisible = 0x00000080,
        AutoCloseDialog = 0x00000100
    }

    internal interface IEnumDescriptionValue
    {
        string Description { get; }
        object Value { get; }
    }

    #region SplashForm Manager Interfaces

    public delegate void SummarizeEventHandler(object sender, SummarizeEventArgs e);

    public interface ISplashFormManager : IDisposable
    {
        void InitializeProgress(int count);
        void UpdateProgress();
        void UpdateProgress(string message);

        bool SupportsProgress { get; }

        Melmeto.Console.Host.Interfaces.ISplashForm SplashForm
        {
            get;
        }

        event EventHandler<EventArgs> FormAvailable;

        void Wait();

        /// <summary>
        /// Handlers receive a CancelEventArgs and can set its Cancel property.
        /// </summary>
        event EventHandler<CancelEventArgs> BeforeDurationComplete;

        event EventHandler<EventArgs> AfterDurationComplete;
    }
    #endregion

    #region UI ITags

    /// <summary>
    /// Defines an interface for an object that represents a tab.
    /// </summary>
    public interface ITab
    {
        /// <summary>
        /// Owner is itself an ITab, so tabs can form a chain of owners.
        /// </summary>
        ITab Owner { get; }
        Toolbox.ItemCollection Items { get; }
        Toolbox.TabCollection Categories { get; }
    }
    #endregion
}
