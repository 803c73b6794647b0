using System;
using System.Runtime.InteropServices;

namespace Melmeto.Common
{
    /// <summary>
    /// Provides a means of creating instances of COM objects.
    /// </summary>
    public static class COMInstanceFactory
    {
        /// <summary>
        /// Creates a <see cref="COMInstance&lt;T&gt;"/> wrapper around a COM object which can be accessed using the
        /// <see cref="COMInstance&lt;T&gt;.Instance"/> property. This method is equivalent to using the following
        /// C#: <code>var wrapper = new COMInstance(new TCom())</code>.
        /// </summary>
        /// <typeparam name="T">The type of object wrapped by the COM instance wrapper.</typeparam>
        /// <returns>New instance of a COM object wrapper.</returns>
        public static COMInstance<T> Create<T>() where T : class
        {
             // Activator.CreateInstance<T> needs T to have a public parameterless constructor. The
             // constructor below then rejects any result that is not a COM object.
             return new COMInstance<T>(Activator.CreateInstance<T>());
        }

        /// <summary>
        /// Creates a <see cref="COMInstance&lt;T&gt;"/> wrapper around a COM object, which can be accessed using the
        /// the <see cref="COMInstance&lt;T&gt;.Instance"/> property.
        /// This method is provided as a convenience for wrapping the instance of a <see cref="Type"/>(not known at
        /// compile time)
        /// </summary>
        /// <typeparam name="T">The type of instance to wrap.</typeparam>
        /// <param name="instance">The COM object to wrap.</param>
        /// <returns>The COM instance wrapper.</returns>
        public static COMInstance<T> Create<T>(T instance) where T : class
        {
            // Checked here because the internal constructor calls instance.GetType() without a
            // null check.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            return new COMInstance<T>(instance);
        }
    }

    /// <summary>
    /// Provides a means of managing the lifetime of COM objects.
    /// </summary>
    /// <typeparam name="T">The type of COM instance being wrapped.</typeparam>
    /// <remarks>
    /// <para>
    /// Dispose must be called on an instance of <see cref="COMInstance&lt;T&gt;"/> in order to release the COM object.
    /// </para>
    /// </remarks>
    public sealed class COMInstance<T> : IDisposable
        where T : class
    {
        private bool m_Disposed;
        private readonly T m_Instance;

        /// <summary>
        /// Only COM objects are accepted, because Dispose passes the instance to
        /// Marshal.FinalReleaseComObject, which requires one.
        /// </summary>
        internal COMInstance(T instance)
        {
            var instanceType = instance.GetType();
            if (!instanceType.IsCOMObject)
            {
                throw new ArgumentException("Only instances of COM objects can be wrapped", "instance");
            }

            m_Instance = instance;
        }

        /// <summary>
        /// Gets the instance of the COM object provided by the wrapper.
        /// </summary>
        public T Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Wraps a returned COM instance in a <see cref="COMInstance&lt;TResult&gt;"/> wrapper. This method is useful
        /// when you need the returned object to be wrappered in order to dispose of it after use.
        /// </summary>
        /// <typeparam name="TResult">The reference type of the instance being returned, which must be a COM object.</typeparam>
        /// <param name="resultAccessor">A COM object accessor function, that is passed the instance of the current 
        /// <see cref="T:Instance"/> to retrieve the returned object from.</param>
        /// <returns>An instance of a COM object wrapped in a <see cref="COMInstance&lt;TResult&gt;"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="resultAccessor"/> is null</exception>
        /// <example>The example below demonstrates how to obtain to iterate through Cells in Worksheet, and set a 
        /// value on each cell.
        /// <code>Melmeto.Common.COMInstance&lt;Microsoft.Office.Interop.Excel._Workbook&gt; workBookCell = 
        /// Melmeto.Common.COMInstanceFactory.Create(instance.myCOMInstance as Microsoft.Office.Interop.Excel._Workbook);
        /// // Iterate through each cell
        /// foreach(Microsoft.Office.Interop.Excel.Cell cell in workBookCell.WrapReturnResult&lt;Microsoft.Office.Interop.Excel.Worksheet&gt;
        ///     (o => (Microsoft.Office.Interop.Excel.Worksheet)o.get_Item(1)).Instance.Cells)
        /// {
        ///     cell.Value2 = true;
        /// }</code></example>
        public COMInstance<TResult> WrapReturnResult<TResult>(Func<T, TResult> resultAccessor) where TResult : class
        {
            if (resultAccessor == null)
            {
                throw new ArgumentNullException("resultAccessor");
            }

            // Goes through the factory, so a null result throws ArgumentNullException and a result
            // that is not a COM object throws ArgumentException.
            return COMInstanceFactory.Create(resultAccessor(Instance));
        }

        /// <summary>
        /// Final release of the COM object. This object should not be used thereafter.
        /// This function will call Marshal.FinalReleaseComObject to decrement the reference counter of the COM
        /// to 0 and release the COM object.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                // The flag is set before releasing, so a second Dispose does nothing even if this
                // release throws.
                m_Disposed = true;
                // FinalReleaseComObject drops the runtime wrapper's reference count to zero. Any
                // other managed reference to the same COM object stops working after this.
                Marshal.FinalReleaseComObject(m_Instance);
            }
        }
    }
}
