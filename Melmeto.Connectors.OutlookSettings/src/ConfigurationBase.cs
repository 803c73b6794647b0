/*
 * Base for gallery-backed Outlook configurations. The selected gallery item is an ItemMoniker kept
 * inside the subclass's GalleryOptions, and the provider is resolved lazily from the GalleryMaster
 * service using the subclass's GalleryProviderId. After deserialization, or on the first moniker
 * assignment once a policy exists, it subscribes once to the provider's MonikerChanged event so
 * renames of the referenced item follow through. Policy commit and revert forward the selected
 * entry to the provider's CommitChanges and UndoChanges. Stream import and export of the selected
 * entry go through a temporary file, while every other import/export overload throws
 * NotImplementedException.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;
using Melmeto.Common;
using System.Drawing;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Compression.FileSystem;
using Melmeto.IO;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Data.Templates;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Connectors.OutlookSettings.Campaigns;
using Melmeto.Connectors.OutlookSettings.Disclaimers;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle the three concrete option types stored through the
    /// abstract GalleryOptions.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DisclaimersGalleryOptions))]
    [XmlInclude(typeof(SignaturesGalleryOptions))]
    [XmlInclude(typeof(CampaignsGalleryOptions))]
    public abstract class ConfigurationBase : CapabilityConfiguration, IConfigurationExport
    {
        /// <summary>
        /// Both OnDeserialize and the Moniker setter may attach the rename handler, so this flag
        /// stops a second subscription. It is set once and never cleared.
        /// </summary>
        private bool monikerChangedEventHooked = false;

        private IGalleryProvider galleryProvider;

        protected abstract Guid GalleryProviderId { get; }
        
        public IGalleryProvider GalleryProvider
        {
            get
            {
                // Only a non-null result is cached, so a failed lookup is retried on the next
                // read.
                if (galleryProvider == null)
                {
                    galleryProvider = GalleryMaster.GetGalleryProvider(GalleryProviderId);
                }

                return galleryProvider;
            }
        }

        GalleryMaster galleryMaster = null;
        public GalleryMaster GalleryMaster
        {
            get
            {
                if (galleryMaster == null)
                {
                    // Reached through Policy, so Policy must be set. A missing or differently
                    // typed entry leaves the cache null, and the lookup repeats.
                    galleryMaster =
                        Policy.Capability.Connector.
                            MelmetoConfiguration.Declaration.ServiceProviders[GalleryMaster.Id] as
                            GalleryMaster;
                }

                return galleryMaster;
            }
        }
        
        /// <summary>
        /// Runs on a thread-pool thread. It loads the selected entry and, if it is a Template,
        /// creates its imprint ahead of use. Any exception is swallowed, so a failure leaves the
        /// imprint unprepared instead of ending the pool thread.
        /// </summary>
        private void LazyImprint(object state)
        {
            try
            {
                IGalleryEntry gi = GalleryProvider.Load(Moniker, true);
                if (gi is Template)
                {
                    Template template = gi as Template;
                    template.CreateImprint();
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
            // Policy is checked before GalleryProvider because the provider getter dereferences
            // Policy. The imprint work is queued only when the hook is made here, so it runs at
            // most once per instance.
            if (!monikerChangedEventHooked && Policy != null && GalleryProvider != null)
            {
                GalleryProvider.MonikerChanged += new EventHandler<MonikerChangedEventArgs>(SignaturesGalleryProvider_MonikerChanged);
                monikerChangedEventHooked = true;
                System.Threading.ThreadPool.QueueUserWorkItem(LazyImprint);
            }
        }

        public override void PolicyCommitted()
        {
            base.PolicyCommitted();
            if (Policy != null && GalleryProvider != null)
            {
                // Reloads the current selection by moniker and hands that entry to the provider to
                // persist its pending changes.
                IGalleryEntry selectedItem = GalleryProvider.Load(Moniker, true);
                GalleryProvider.CommitChanges(selectedItem);
            }
        }

        public override void PolicyReverting()
        {
            base.PolicyReverting();
            if (Policy != null && GalleryProvider != null)
            {
                IGalleryEntry selectedItem = GalleryProvider.Load(Moniker, true);
                GalleryProvider.UndoChanges(selectedItem);
            }
        }
        
        public ItemMoniker Moniker
        {
            get
            {
                // Delegates to the subclass's options, so this throws if GalleryOptions returns
                // null.
                return GalleryOptions.Moniker;
            }
            set 
            {
                GalleryOptions.Moniker = value;

                // Same guarded hook as OnDeserialize, but without queuing the imprint work.
                if (!monikerChangedEventHooked && Policy != null && GalleryProvider != null)
                {
                    GalleryProvider.MonikerChanged += new EventHandler<MonikerChangedEventArgs>(SignaturesGalleryProvider_MonikerChanged);
                    monikerChangedEventHooked = true;
                }
            }
        }

        /// <summary>
        /// Compares the event's old moniker with ours using CompareTo. On a match, it adopts a
        /// clone of the new moniker, or clears the selection when the new one is null, which makes
        /// GalleryOptionsBase's validation report Invalid.
        /// </summary>
        private void SignaturesGalleryProvider_MonikerChanged(object sender, MonikerChangedEventArgs e)
        {
            //if we have a gallery link and it is our linkID, then assign the new LinkID to our reference.
            if (e.OldMoniker != null && e.OldMoniker.CompareTo(Moniker) == 0)
            {
                if (e.NewMoniker != null)
                {
                    // Goes through the setter. The hook flag is already set whenever this handler
                    // runs, so no second subscription happens.
                    Moniker = e.NewMoniker.Clone();
                }
                else
                {
                    Moniker = null;
                }
            }
        }

        public abstract GalleryOptionsBase GalleryOptions { get; set; }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public void ExportData(AbstractFolder folder)
        {
            throw new NotImplementedException();
        }

        public void ExportData(System.IO.Stream stream, IPayloadHandler payloadHandler)
        {
            throw new NotImplementedException();
        }

        public void ExportData(AbstractFolder folder, IPayloadHandler payloadHandler)
        {
            throw new NotImplementedException();
        }

        public void ImportData(AbstractFolder folder)
        {
            throw new NotImplementedException();
        }

        public void ImportData(System.IO.Stream stream, int size, IPayloadHandler payloadHandler)
        {
            throw new NotImplementedException();
        }

        public void ImportData(AbstractFolder folder, IPayloadHandler payloadHandler)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads exactly size bytes into a temp file and loads them as a gallery entry through a
        /// moniker whose Location is the temp path. It then imports a clone of that entry into the
        /// provider and selects the clone's moniker. A stream that ends early throws
        /// EndOfStreamException. A size of 0 writes an empty file and still attempts the load.
        /// </summary>
        public void ImportData(System.IO.Stream stream, int size)
        {
            // GetTempFileName creates the file, so the Delete in finally always has a file to
            // remove, even if a later step throws.
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                byte[] bytes = new byte[size];
                // A single Read call may return fewer than size bytes, so reading repeats until all
                // size bytes have arrived.
                int offset = 0;
                while (offset < size)
                {
                    int read = stream.Read(bytes, offset, size - offset);
                    if (read <= 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }
                    offset += read;
                }
                System.IO.File.WriteAllBytes(tempFile, bytes);
                ItemMoniker moniker = new ItemMoniker();
                moniker.Location = tempFile;
                // Throws if Load returns null or an entry that is not ICloneable.
                IGalleryEntry templateTemp =
                        (GalleryProvider.Load(moniker, true) as ICloneable).Clone() as IGalleryEntry;
                
                GalleryProvider.ImportGalleryEntry(templateTemp, tempFile);

                // Read after ImportGalleryEntry, so whatever moniker the import leaves on the
                // clone becomes the selection. The temp file is deleted right afterwards.
                Moniker = templateTemp.Moniker.Clone();
            }
            finally
            {
                System.IO.File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Exports the selected entry to a temp file through the provider, then copies the file's
        /// bytes into the stream. The temp file is deleted even when the export throws.
        /// </summary>
        public void ExportData(System.IO.Stream stream)
        {
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                IGalleryEntry templateTemp = GalleryProvider.Load(Moniker, true);
                GalleryProvider.ExportGalleryEntry(templateTemp, tempFile);

                using (System.IO.FileStream input = new System.IO.FileStream(tempFile, System.IO.FileMode.Open))
                {
                    long length = input.Length;
                    byte[] bytes = new byte[length];

                    input.Read(bytes, 0, (int)length);

                    stream.Write(bytes, 0, (int)length);
                }
            }
            finally
            {
                System.IO.File.Delete(tempFile);
            }
        }

        public void ExportData(System.IO.Stream stream, IPayloadHandlerFactory payloadHandlerFactory)
        {
            throw new NotImplementedException();
        }

        public void ExportData(AbstractFolder folder, IPayloadHandlerFactory payloadHandlerFactory)
        {
            throw new NotImplementedException();
        }

        public void ImportData(System.IO.Stream stream, int size, IPayloadHandlerFactory payloadHandlerFactory)
        {
            throw new NotImplementedException();
        }

        public void ImportData(AbstractFolder folder, IPayloadHandlerFactory payloadHandlerFactory)
        {
            throw new NotImplementedException();
        }

        public bool IncludeInUseOnly { get; set; }
    }
}
