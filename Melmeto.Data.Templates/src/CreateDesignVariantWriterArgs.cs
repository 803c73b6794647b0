using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Holds arguments for the CreateDesignVariantWriter event.
    /// <para>
    /// An event is fired to request the DesignVariantWriter be provided.
    /// </para>
    /// </summary>
    public class CreateDesignVariantWriterArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the design variant writer.
        /// </summary>
        /// <value>The design variant writer.</value>
        public DesignVariantWriter DesignVariantWriter { get; set; }
    }
}
