/*
 * Declares the configuration side of a feature: initialized from a FeatureDeclaration and
 * disposable, it exposes WinForms panels for configuration, input and output, the input and output
 * objects, a string-keyed property indexer, resources, children and a sheet type, plus repair,
 * upgrade and install actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Defines an interface of visual attributes for a <see cref="Feature"/> object.
    /// </summary>
    public interface IPPEFeatureConfiguration
        : IPPEInitialize<FeatureDeclaration>, IDisposable
    {
        IList<Control> ConfigurationPanels {get;}
        IList<Control> InputPanels { get;}
        IList<Control> OutputPanels { get;}
        IPPEFeatureInput Input { get;}
        IPPEFeatureOutput Output { get; }

        Feature Feature { get; set;}
        PPEObject Instance { get; }
        object this[string property] { get; set; }
        IPPEFeatureResource Resources { get; }

        bool Hidden { get; set; }
        bool Enabled { get; }

        /// <summary>
        /// Enabled has no setter here, so this event is how callers learn that it changed.
        /// </summary>
        event EventHandler EnabledChanged;

        void DoRepair();
        void DoUpgrade();
        void DoInstall();
        PPEObjectCollection<PPEObject> Children { get; }

        Type SheetType { get; }
    }
}
