using System;

namespace Melmeto.Data.Configuration.ReSharper {
    /// <summary>
    ///     Indicates that marked element should be localized or not
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Field)]
    public sealed class LocalizationRequiredAttribute : Attribute {
        /// <summary>
        /// Holds the value passed to the constructor; it is exposed through Required.
        /// </summary>
        private readonly bool _required;

        /// <summary>
        ///     Initializes new instance of LocalizationRequiredAttribute
        /// </summary>
        /// <param name="required">Indicates whether element should be localized</param>
        public LocalizationRequiredAttribute(bool required) {
            _required = required;
        }

        /// <summary>
        ///     Indicates whether element should be localized.
        /// </summary>
        public bool Required {
            get { return _required; }
        }
    }

    /// <summary>
    ///     Indicates that the value of marked element could be <c>null</c> sometimes, so the check for <c>null</c> is
    ///     necessary before its usage
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class CanBeNullAttribute : Attribute {}

    /// <summary>
    ///     Indicates that the value of marked element can never be <c>null</c>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute {}

    /// <summary>
    ///     Indicates that collection or enumerable value does not contain null elements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class ItemNotNullAttribute : Attribute {}

    /// <summary>
    ///     Do not show warning about unused value even if attributed entity seems to be unused
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property |
                    AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class, Inherited = false)] // ReSharper disable once RedundantAttributeUsageProperty
    public sealed class UsedImplicitlyAttribute : Attribute {
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default) {}

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags) {}

        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags) {}

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags) {}
    }

    /// <summary>
    ///     Marks an attribute whose targets are treated as used
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.GenericParameter)]
    public sealed class MeansImplicitUseAttribute : Attribute {
        public MeansImplicitUseAttribute()
            : this(ImplicitUseTargetFlags.Default) {}

        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags) {
            TargetFlags = targetFlags;
        }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    [Flags]
    public enum ImplicitUseKindFlags {
        /// <summary>
        /// Default is 7, which combines Access, Assign and
        /// InstantiatedWithFixedConstructorSignature.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags {
        Default = 1,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers is 3, which combines Itself and Members.
        /// </summary>
        WithMembers = 3
    }

    /// <summary>
    ///     Indicates how method, constructor invocation or property access
    ///     over collection type affects content of the collection
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class CollectionAccessAttribute : Attribute {
        private readonly CollectionAccessType _collectionAccessType;

        public CollectionAccessAttribute(CollectionAccessType collectionAccessType) {
            _collectionAccessType = collectionAccessType;
        }
    }

    [Flags]
    public enum CollectionAccessType {
        /// <summary>Method does not use or modify content of the collection</summary>
        None = 0,

        /// <summary>Method only reads content of the collection but does not modify it</summary>
        Read = 1,

        /// <summary>Method can change content of the collection but does not add new elements</summary>
        ModifyExistingContent = 2,

        /// <summary>Method can add new elements to the collection</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    ///     Indicates that marked element should be using some string format parameters
    /// </summary>
    /// <remarks>
    ///     There is a set of parameters which are used by ReSharper in the code analysis on strings. ReSharper treats
    ///     string literals as a kind of "language inside C#".  ReSharper understands several formats: composite format,
    ///     ˙string.Format()˙-like and so on. ReSharper checks if you use all arguments in the format string,
    ///     if you use un-existing arguments in the format string and so on
    /// </remarks>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, Inherited = false)]
    public class StringFormatMethodAttribute : Attribute {
        /// <param name="formatParameterName">
        ///     Specifies which parameter of an annotated method should be treated as format-string
        /// </param>
        public StringFormatMethodAttribute(string formatParameterName) {}

        public StringFormatMethodAttribute(int formatParameterIndex) {}
    }

    /// <summary>
    ///     For a parameter that is expected to be one of the limited set of values.
    ///     Specify fields of which type should be used as values for this parameter.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Delegate | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Field)]
    public sealed class ValueProviderAttribute : Attribute {
        public ValueProviderAttribute(string name) {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    ///     Indicates that the function argument should be string literal and match one of the parameters
    ///     of the caller function.
    ///     For example, ReSharper annotates the parameter of <see cref="System.ArgumentNullException" />
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute {}

    /// <summary>
    ///     Indicates that method is pure LINQ method, with postponed enumeration (like Enumerable.Select, .Where)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class PureAttribute : Attribute {}

    /// <summary>
    ///     Indicates that types marked with the annotated attribute must derive from the given base type
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Module | AttributeTargets.Enum |
        AttributeTargets.Interface | AttributeTargets.Struct)]
    public sealed class BaseTypeRequiredAttribute : Attribute {
        public BaseTypeRequiredAttribute(Type baseType) {}
    }

    // ASP.NET MVC attributes

    /// <summary>
    ///     ASP.NET MVC attribute. Allows disabling all inspections for MVC views within a class or a method.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspMvcSuppressViewErrorAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC action. If applied to a method, the MVC action name is
    ///     calculated automatically based on it's name.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AspMvcActionAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC view.
    ///     Use this attribute for custom wrappers similar to <c>System.Web.Mvc.Controller.View(String, String)</c>.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AspMvcViewAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. When applied to a parameter of an attribute,
    ///     indicates that this parameter is an MVC action name.
    /// </summary>
    /// <example>
    ///     <code>
    /// [ActionName("Foo")]
    /// public ActionResult Login(string returnUrl) {
    ///   ViewBag.ReturnUrl = Url.Action("Foo"); // OK
    ///   return RedirectToAction("Bar"); // Error: Cannot resolve action
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC area.
    ///     Use this attribute for custom wrappers similar to <c>System.Web.Mvc.Html.ChildActionExtensions.RenderAction(HtmlHelper, String, String)</c>.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AspMvcAreaAttribute : Attribute {
        [UsedImplicitly]
        public AspMvcAreaAttribute() {}

        [UsedImplicitly]
        public AspMvcAreaAttribute(string anonymousProperty) {}
    }

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC controller. If applied to a method,
    ///     the MVC controller name is calculated
    ///     automatically based on it's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcControllerAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. When applied to a parameter of an attribute,
    ///     indicates that this parameter is an MVC area name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcAreaReferenceAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. When applied to a parameter of an attribute,
    ///     indicates that this parameter is an MVC controller name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcControllerReferenceAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC display template.
    ///     Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
    ///     Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC template.
    ///     Use this attribute for custom wrappers similar to <c>System.ComponentModel.DataAnnotations.UIHintAttribute(System.String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class AspMvcTemplateAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC view component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class AspMvcViewComponentAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC view component view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class AspMvcViewComponentViewAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC action name parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class AspMvcActionParameterAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET MVC attribute. Indicates that a parameter is an MVC controller name parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class AspMvcControllerParameterAttribute : Attribute {
        public AspMvcControllerParameterAttribute() {}
        public AspMvcControllerParameterAttribute(string param) {}
    }

    // ASP.NET Routing attributes

    /// <summary>
    ///     ASP.NET Routing attribute. Indicates that a parameter or a method is a route pattern. Use this attribute for routing
    ///     defenitions and aliases.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AspRouteTemplateAttribute : Attribute {}

    /// <summary>
    ///     ASP.NET Routing attribute. Indicates that a parameter is an ASP.NET route name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspRouteNameParameterAttribute : Attribute {}

    /// <summary>
    ///     This attribute is intended to mark publicly available API which should not be removed and so is treaten as used.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.All, AllowMultiple = false, Inherited = false), MeansImplicitUse(
            ImplicitUseTargetFlags.WithMembers)]
    public sealed class PublicAPIAttribute : Attribute {}

    /// <summary>
    ///     Extension methods can be declared in F# modules apart from static classes. This attribute has the same function
    ///     as ExtensionAttribute in C#.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExtensionAttribute : Attribute {}

    /// <summary>
    ///     For F# functions or members called from other languages. Compiled as conversion to FSharpFunc.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class CustomOperationAttribute : Attribute {
        public CustomOperationAttribute(string name) {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    // Razor attributes

    /// <summary>
    ///     Razor attribute. Indicates that a parameter or a method is a Razor section.
    ///     Use this attribute for custom wrappers similar to
    ///     <c>System.Web.WebPages.WebPageBase.RenderSection(String)</c>.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class RazorSectionAttribute : Attribute {}
}
