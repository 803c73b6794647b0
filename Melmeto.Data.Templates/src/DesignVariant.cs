/*
 * Builds galleries of design variants. A DesignVariantCollection gathers DesignVariant<T> entries
 * in three ways: by crossing each of its variants with those of another collection, by adding each
 * variant of another collection onto one base object, or by assigning a list of values to one
 * property. Each DesignVariant<T> records a root object and an ordered list of property
 * initializers. Nothing is cloned until DesignClone is first read; the root is then cloned and the
 * initializers applied, with nested variants resolved to their own clones. PreviewHtml renders
 * that clone through the designer's writer, and PreviewImage loads the HTML into an editor and
 * captures a 128-pixel bitmap, both cached until Dispose releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Melmeto.Common.UI.HtmlEditor;
using Melmeto.Data.Converters;
using System.Windows.Forms;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Permits changes/customisation on a base object
    /// </summary>
    public interface ICanAdoptDesignVariant
    {
        /// <summary>
        /// Tells this object to import its state from another
        /// </summary>
        /// <param name="variantToAdopt">The object to import state from</param>
        void AdoptVariant(IDesignVariant variantToAdopt);
    }
    
    /// <summary>
    /// Raised when a design variant creates the writer used to render its preview
    /// </summary>
    public delegate void CreateDesignVariantWriter(object sender, CreateDesignVariantWriterArgs args);

    /// <summary>
    /// A single design variant
    /// </summary>
    public interface IDesignVariant
    {
        /// <summary>
        /// Indicates you want to render requests. Required because the owner may
        /// wish to add a caption or some other mechanisms to permit feedback
        /// </summary>
        event CreateDesignVariantWriter OnCreateDesignVariantWriter;

        /// <summary>
        /// A long name - used for display in lists
        /// </summary>
        string Name { get; }

        /// <summary>
        /// A contextual name - eg - the kind of thing the variant applies to
        /// </summary>
        string Category { get; }

        /// <summary>
        /// A preview image for the variant
        /// </summary>
        System.Drawing.Image PreviewImage { get; }

        /// <summary>
        /// An html preview for the variant
        /// </summary>
        DesignVariantWriter PreviewHtml { get; }

        /// <summary>
        /// A clone of the variant. This must be provided by the creator since
        /// the actual underlying implementation type of the clone is unknown
        /// to consumers
        /// </summary>
        object DesignClone { get; }

        /// <summary>
        /// A unique identifier for this design variant
        /// </summary>
        Guid Id { get; }
    }

    /// <summary>
    /// A list of design variants from a single category
    /// </summary>
    public class DesignVariantCollection : List<IDesignVariant>
    {
        /// <summary>
        /// Returns the collection to cross with a given variant, so each variant can be paired with
        /// a different set; returning null or an empty collection keeps that variant unchanged.
        /// </summary>
        public delegate DesignVariantCollection GetCollection(IDesignVariant forVariant);
        /// <summary>
        /// Combines two collections of design variants by cross indexing them.
        /// In other words: this collection contains variants list1[a], and the other
        /// contains variants list2[b]. The resulting collection has r = a*b items
        /// where each item in list1 is combined with each item in list2.
        /// 
        /// A variant from list1 can be adopted by those from list2
        /// A variant from list2 can be adopted by those from list3
        /// etc
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName"></param>
        /// <param name="otherCollection"></param>
        /// <returns></returns>
        public DesignVariantCollection PermuteWithRespectTo<T>(string propName, DesignVariantCollection otherCollection) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // Wraps the fixed collection in a delegate that returns it for every variant, so the
            // delegate overload does all the work; with 2 variants here and 3 in the other
            // collection, the result holds 6.
            return PermuteWithRespectTo<T>(propName, delegate(IDesignVariant variant) { return otherCollection; });
        }

        /// <summary>
        /// Combines two collections of design variants by cross indexing them.
        /// In other words: this collection contains variants list1[a], and the other
        /// contains variants list2[b]. The resulting collection has r = a*b items
        /// where each item in list1 is combined with each item in list2.
        /// Variants for which no other collection is provided are added unchanged.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName"></param>
        /// <param name="getCollection"></param>
        /// <returns></returns>
        public DesignVariantCollection PermuteWithRespectTo<T>(string propName, GetCollection getCollection) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // Builds and returns a new collection and leaves this one untouched.
            DesignVariantCollection permuted = new DesignVariantCollection();

            foreach (IDesignVariant thisVariant in this)
            {
                DesignVariantCollection otherCollection = getCollection(thisVariant);
                // A null or empty other collection adds the original variant itself rather than a
                // copy, so it keeps its Id, name and settings.
                if (otherCollection == null || otherCollection.Count == 0)
                {
                    permuted.Add(thisVariant);
                }
                else
                {
                    foreach (IDesignVariant thatVariant in otherCollection)
                    {
                        // The composite copies the root, designer and existing initializers of
                        // this variant but gets a fresh Id; name and category are not copied and
                        // are set next.
                        DesignVariant<T> composite = new DesignVariant<T>(thisVariant as DesignVariant<T>);
                        // Names join with a comma, so 'Blue' crossed with 'Serif' gives 'Blue,
                        // Serif'; categories are joined the same way.
                        composite.Name = MakeName(thisVariant, thatVariant);
                        composite.Category = MakeCategory(thisVariant, thatVariant);
                        // Stores the whole other variant as the value; when the composite is
                        // cloned, the property receives that variant's DesignClone rather than the
                        // variant itself. Added after the inherited initializers, it wins if both
                        // set the same property.
                        composite.AddInitializer(propName, thatVariant);
                        permuted.Add(composite);
                    }
                }
            }

            return permuted;
        }

        /// <summary>
        /// Joins two strings into one using the comma and space separator
        /// </summary>
        /// <param name="thisString"></param>
        /// <param name="thatString"></param>
        /// <returns></returns>
        private string JoinString(string thisString, string thatString)
        {
            // Null and empty count the same: (null, 'X') gives 'X', ('A', '') gives 'A', ('A',
            // 'X') gives 'A, X', and two empty inputs give null rather than an empty string.
            if (string.IsNullOrEmpty(thisString))
            {
                if (string.IsNullOrEmpty(thatString))
                    return null;
                return thatString;
            }
            else
            {
                if (string.IsNullOrEmpty(thatString))
                    return thisString;
                return string.Format("{0}, {1}", thisString, thatString);
            }
        }

        private string MakeName(IDesignVariant thisVariant, IDesignVariant thatVariant)
        {
            return JoinString(thisVariant.Name, thatVariant.Name);
        }

        private string MakeCategory(IDesignVariant thisVariant, IDesignVariant thatVariant)
        {
            return JoinString(thisVariant.Category, thatVariant.Category);
        }
        
        /// <summary>
        /// Aggregates this collection with another one from a completely different namespace. Just takes
        /// the lot and sticks them together so they don't interract.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName"></param>
        /// <param name="otherCollection"></param>
        public void AggregateWithRespectTo<T>(object baseObject, TemplateDesigner designer, string propName, DesignVariantCollection otherCollection, string category) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // Adds to this collection in place rather than returning a new one; each variant of
            // the other collection becomes one new entry built on the same base object, with no
            // crossing against existing entries.
            foreach (IDesignVariant thatVariant in otherCollection)
            {
                // The base object is cast with as, so an object that is not a T gives a variant
                // whose root is null, and its HTML preview then shows the missing-root message.
                DesignVariant<T> composite = new DesignVariant<T>(baseObject as T, designer);
                composite.Name = thatVariant.Name;
                // The given category prefixes the other variant's, so 'Header' and 'Fonts' give
                // 'Header, Fonts'; if the other variant has no category, the given one is used
                // alone.
                composite.Category = JoinString(category, thatVariant.Category);
                composite.AddInitializer(propName, thatVariant);
                Add(composite);
            }
        }

        /// <summary>
        /// Iterates all of the values are creates a new permutation of this collection for
        /// each value. This is quite different from PermuteWithRespectTo wherein the latter
        /// uses the contents of another collection to construct the collection whereas
        /// this just iterates through a set of property values applying each to the design variant
        /// in turn.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName">The name of the property to set on the cloned object</param>
        /// <param name="values"></param>
        public void IterateProperty<T>(object baseObject, TemplateDesigner designer, string propName, object[] values, string[] variantNames, string category) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // The cast to IList is needed: an object[] argument would otherwise bind again to this
            // overload, which is the better match, and recurse without end.
            IterateProperty<T>(baseObject, designer, propName, (IList)values, variantNames, category);
        }
        
        public void IterateProperty<T>(object baseObject, TemplateDesigner designer, string propName, IList values, string[] variantNames, string category) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // The delegate ignores the value it receives, so every generated variant shares the
            // single base object.
            IterateProperty<T>(delegate(object value) { return baseObject as T; },
                designer, propName, values, variantNames, category);
        }

        /// <summary>
        /// Used for iterations
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public delegate T GetBaseObject<T>(object value);

        /// <summary>
        /// Calls getBaseObject once per value, letting each variant start from a different root;
        /// variants are added to this collection in place.
        /// </summary>
        public void IterateProperty<T>(GetBaseObject<T> getBaseObject, TemplateDesigner designer, string propName, IList values, string[] variantNames, string category) where T : class, ICloneable, ICanAdoptDesignVariant
        {
            // Checked before anything is added, so a mismatch such as 3 values and 2 names leaves
            // the collection unchanged.
            if (values.Count != variantNames.Length)
                throw new InvalidOperationException("Iterated property values and variantNames must be the same length");

            for (int i = 0; i < values.Count; i++)
            {
                // Values and names pair by index: values[i] is the property setting and
                // variantNames[i] the display name of the same variant.
                DesignVariant<T> newVariant = new DesignVariant<T>(getBaseObject(values[i]), designer);
                newVariant.Name = variantNames[i];
                newVariant.Category = category;
                // The value is stored as given; if it is itself a variant, its DesignClone is
                // assigned when this variant is cloned.
                newVariant.AddInitializer(propName, values[i]);
                Add(newVariant);
            }
        }
    }

    /// <summary>
    /// Describesa a single design variant object. It is generated as a clone
    /// whenever the designer needs to clone variant objects. At intialisation
    /// apply any special initialisations to give it that added sparkle
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DesignVariant<T> : IDesignVariant, IDisposable where T : class, ICloneable, ICanAdoptDesignVariant
    {
        /// <summary>
        /// The root object from which this design variant is descended. All variants
        /// are cloned from this.
        /// </summary>
        public T RootObject { get; set; }

        /// <summary>
        /// The designer this is a variant from.
        /// </summary>
        public TemplateDesigner Designer { get; private set; }

        /// <summary>
        /// A unique internal identifier
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// A list of objects with which to initialise each clone
        /// </summary>
        private List<ReflectedInitializer> _reflectedInitializers = new List<ReflectedInitializer>();
        
        /// <summary>
        /// Each new variant, including copies, gets a fresh Guid, so Id tells apart composites
        /// built from the same source.
        /// </summary>
        public DesignVariant(T rootObject, TemplateDesigner designer)
        {
            RootObject = rootObject;
            Designer = designer;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Copies the initializer list, not the list object, so initializers added to the copy do
        /// not reach the source; the initializer entries themselves are shared. Name, Category and
        /// cached previews are not copied.
        /// </summary>
        public DesignVariant(DesignVariant<T> other) 
            : this(other.RootObject, other.Designer)
        {
            _reflectedInitializers.AddRange(other._reflectedInitializers);
        }

        /// <summary>
        /// A long name - used for display in lists
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A contextual name - eg - the kind of thing the variant applies to
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Must return a preview image
        /// </summary>
        public virtual System.Drawing.Image PreviewImage
        {
            get
            {
                // Built once on first access and cached in _image; later reads return the same
                // bitmap until Dispose releases it.
                if (_image == null)
                {
                    using (HtmlEditor editor = new HtmlEditor(true, false, false))
                    {
                        // Renders the HTML preview into an editor with design mode off, sizes it
                        // to its content, and limits it to the body before capturing.
                        editor.DesignModeEnabled = false;
                        HtmlTextWriter hw = PreviewHtml;
                        using (hw == _previewHtml ? null : hw)
                        {
                            editor.LoadHtml(hw.ToString());
                            editor.AdjustToOptimumSize();

                            // Display the image of the body
                            editor.SetBodyForIcon();

                            // Pumps pending Windows messages until the editor reports ready, so
                            // the bitmap is captured only after the HTML has loaded; the loop does
                            // not return while the editor stays unready.
                            while (!editor.IsReady)
                                Application.DoEvents();

                            _image = editor.GetBodyBitmap2();
                            // Only the width is checked: a 256x64 capture is stretched to 128x128
                            // without keeping its aspect ratio, while a 128x40 capture is kept at
                            // its own size.
                            if (_image.Width != 128)
                            {
                                Image scaled = new Bitmap(128, 128, PixelFormat.Format32bppArgb);
                                using (Graphics g = Graphics.FromImage(scaled))
                                {
                                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                    g.DrawImage(_image, new Rectangle(0, 0, 128, 128), 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel);
                                }
                                // The full-size capture is released once its scaled copy has been
                                // drawn, so only the 128x128 bitmap is kept.
                                _image.Dispose();
                                _image = scaled;
                            }
                        }
                    }
                }
                return _image;
            }
        }

        /// <summary>
        /// Creates a writer holding just the given message, for previews that cannot be rendered
        /// from the designer.
        /// </summary>
        private DesignVariantWriter SetPreviewString(string value)
        {
            DesignVariantWriter writer = new DesignVariantWriter(null);
            writer.Write(value);
            return writer;
        }

        /// <summary>
        /// Must return the preview html upon which to base a screen preview
        /// </summary>
        public DesignVariantWriter PreviewHtml
        {
            get
            {
                // Checks run in order: a missing root, a root that is not a ReplaceableFragment,
                // then a missing designer each return a message writer that is not cached, so
                // every access builds a new one; only the designer path fills _previewHtml.
                if (_previewHtml == null)
                {
                    // The logic goes
                    //  If there IS no variant then show a warning to that effect
                    //  If there is no designer the show a warning to that effect
                    //  else use the designer to create the variant writer
                    //  
                    if (RootObject == null)
                        return SetPreviewString("<b style='color:red;'>Error:</b> There was no root object from which to obtain a preview");

                    // The root object must always be a fragment
                    if (!typeof(ReplaceableFragment).IsAssignableFrom(RootObject.GetType()))
                        return SetPreviewString("<i>Warning:</i> The root object is not a ReplaceableFragment");

                    if (this.Designer == null)
                        return SetPreviewString("<i>Warning:</i> There is no designer to create the preview from");
                    else
                    {
                        // The designer supplies the writer; handlers of
                        // OnCreateDesignVariantWriter may then replace it, and whichever writer
                        // they leave in the args is the one cached and rendered.
                        _previewHtml = Designer.CreateDesignVariantWriter();
                        if (OnCreateDesignVariantWriter != null)
                        {
                            CreateDesignVariantWriterArgs args = new CreateDesignVariantWriterArgs();
                            args.DesignVariantWriter = _previewHtml;
                            OnCreateDesignVariantWriter(this, args);
                            _previewHtml = args.DesignVariantWriter;
                        }

                        // Set after the event so that a replacement writer also hides adornments;
                        // the typed clone is then rendered, which builds the clone on first use,
                        // and the writer is marked complete.
                        _previewHtml.AdornmentMode = DesignVariantWriter.RenderAdornmentMode.NeverShow;
                        (TypedDesignClone as Fragment).Render(_previewHtml);
                        _previewHtml.DocumentComplete = true;
                    }
                }
                
                return _previewHtml;
            }
        }

        /// <summary>
        /// Raised only when a designer writer is created for the HTML preview, which happens once
        /// until Dispose clears the cached writer; message previews never raise it.
        /// </summary>
        public event CreateDesignVariantWriter OnCreateDesignVariantWriter;

        /// <summary>
        /// Must return a clone of the object. This is an operation that should be performed
        /// by each implementing type since we're dealing in WeakType anyway.
        /// </summary>
        public virtual object DesignClone
        { 
            get 
            {
                // The clone is built once and cached, so every reader, including PreviewHtml and
                // composites that hold this variant as an initializer value, gets the same
                // instance and sees edits made to it.
                if (_designClone == null)
                {
                    _designClone = CloneRootAndApplyReflectedProperties();
                }

                return _designClone;
            }
        }

        /// <summary>
        /// Returns the design clone as a typed design clone
        /// </summary>
        public T TypedDesignClone 
        { 
            get
            {
                return DesignClone as T;
            }
        }

        /// <summary>
        /// Clones the root, then assigns each initializer in the order added, so a later
        /// initializer for the same property overwrites an earlier one.
        /// </summary>
        protected T CloneRootAndApplyReflectedProperties()
        {
            // Clone the root and apply each of the reflected initialisers
            T result = RootObject.Clone() as T;

            // If its a replaceable fragment then ensure its layout and suspend change
            // notifications while the initialisers are applied
            if (typeof(ReplaceableFragment).IsAssignableFrom(result.GetType()))
            {
                ReplaceableFragment replaceableResult = result as ReplaceableFragment;
                // Layout is ensured and change notifications suspended before any property is set,
                // so the initializers are applied as one batch and notifications resume only after
                // the last.
                replaceableResult.EnsureLayout();
                replaceableResult.SuspendChangeNotifications();
            }

            foreach (ReflectedInitializer initializer in _reflectedInitializers)
            {
                try
                {
                    // A variant value is replaced by its DesignClone, which is built on demand, so
                    // nested variants are cloned in turn through their own initializers.
                    if (initializer.Value is IDesignVariant)
                    {
                        // If this is an variant then ask it to provide a clone so that changes
                        // applied throug the UI do not end up changing the actual variants
                        initializer.PropertyInfo.SetValue(result, (initializer.Value as IDesignVariant).DesignClone, null);
                    }
                    else
                    {    
                        initializer.PropertyInfo.SetValue(result, initializer.Value, null);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a value of the wrong type, is rethrown with the
                    // property name, its type, the target object and the value, keeping the
                    // original as the inner exception.
                    throw new InvalidOperationException(String.Format("Failed to set property {0} of type {1} in object {2} ({3}) to value [{4}]", initializer.PropertyInfo.Name, initializer.PropertyInfo.PropertyType.FullName, result.ToString(), result.GetType().FullName, initializer.Value), ex);
                }
            }

            // Resume change notifications
            if (typeof(ReplaceableFragment).IsAssignableFrom(result.GetType()))
            {
                (result as ReplaceableFragment).ResumeChangeNotifications();
            }
            
            return result;
        }

        /// <summary>
        /// When it is cloned, apply this property to the cloned object
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <param name="value"></param>
        public void AddInitializer(PropertyInfo propertyInfo, object value)
        {
            // Null is rejected here rather than when the clone is built, so the error is raised at
            // the caller that added it.
            if (propertyInfo == null)
                throw new ArgumentNullException("propertyInfo", "Must specify a legal property");

            _reflectedInitializers.Add(new ReflectedInitializer() { PropertyInfo = propertyInfo, Value = value });
        }

        public void AddInitializer(string propertyName, object value)
        {
            // Looks up a public instance property of T by exact, case-sensitive name; when none
            // matches, the error lists every public property name, such as 'Name, Category', so a
            // misspelling can be spotted.
            PropertyInfo propertyInfo = typeof(T).GetProperty(propertyName);
            if (propertyInfo == null)
            {
                PropertyInfo[] availProps = typeof(T).GetProperties();
                StringBuilder sbAvailProps = new StringBuilder();
                foreach (PropertyInfo availProp in availProps)
                {
                    if (sbAvailProps.Length > 0)
                        sbAvailProps.Append(", ");
                    sbAvailProps.Append(availProp.Name);
                }
                throw new ArgumentNullException("propertyName", string.Format("The property name '{0}' cannot be found in type {1}. Did you mean one of {2}", propertyName, typeof(T).FullName, sbAvailProps.ToString()));
            }

            AddInitializer(typeof(T).GetProperty(propertyName), value);
        }

        /// <summary>
        /// Pairs a property of T with the value to assign to it on each clone.
        /// </summary>
        private class ReflectedInitializer
        {
            public ReflectedInitializer()
            {
            }

            public ReflectedInitializer(ReflectedInitializer other)
            {
                PropertyInfo = other.PropertyInfo;
                Value = other.Value;
            }

            public PropertyInfo PropertyInfo { get; set; }
            public object Value { get; set; }
        }

        /// <summary>
        /// Preview caches; _designClone likewise holds the clone after the first DesignClone read.
        /// </summary>
        private Image _image = null;
        private DesignVariantWriter _previewHtml = null;
        private T _designClone;

        /// <summary>
        /// Disposes preview data - images and html
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases the preview writer and image and clears the initializer list; the cached clone
        /// is left as it is, and a clone first built after this carries none of the variant's
        /// initializers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_previewHtml != null)
                {
                    _previewHtml.Dispose();
                    _previewHtml = null;
                }
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                if (_reflectedInitializers != null)
                {
                    _reflectedInitializers.Clear();
                }
            }
        }
    }
}
