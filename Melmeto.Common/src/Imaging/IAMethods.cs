/*
 * Exposes image checking as static methods, each passing its arguments unchanged to the global
 * IAEngine classes and returning their result as is. Image validation and decoding go to
 * IAEngine.ImageReader, while engine start, shutdown and scanning go to IAEngine.Engine. No
 * argument is checked here and no state is kept, so any state and any call order belong to those
 * classes and their callers.
 */
namespace Melmeto.Common.Imaging
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	#region class IAMethods
    /// <summary>
    /// Skips the runtime security stack walk on each native call, which makes repeated calls
    /// cheaper. The native engine is not available here: the calls go to the managed stand-in
    /// in stubs/IAEngine.
    /// </summary>
    [SuppressUnmanagedCodeSecurityAttribute()]
    public static class IAMethods
	{
        #region fields
        ////////////////////////////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////////////////////////////
        //////// Please do not change name fields of this project without serious reasons //////////////
        ////////////////////////////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////////////////////////////
        private const string Engine = "IAEngine.dll";
        private const string ImageReader = "IAImageReader.dll";
        #endregion

        #region methods

        /// <summary>
        /// The ref parameters need definitely assigned variables from the caller, and any values
        /// the callee writes to them reach the caller directly.
        /// </summary>
        public static bool CheckIfImageIsValid(
            Byte[] imageData, 
            Int32 imageDataSize, 
            ref Int32 width, 
            ref Int32 height,
            ref Int32 bgrSize)
        {
            return global::IAEngine.ImageReader.CheckIfImageIsValid(imageData, imageDataSize, ref width, ref height, ref bgrSize);
        }

        /// <summary>
        /// bgrData is an array, so bytes the callee writes into it land in the caller's buffer.
        /// bgrDataSize is forwarded as given and is not compared with bgrData.Length here.
        /// </summary>
        public static bool DecodeImageIntoBGRBuffer(
            Byte[] imageData, 
            Int32 imageDataSize, 
            Byte[] bgrData, 
            Int32 bgrDataSize)
        {
            return global::IAEngine.ImageReader.DecodeImageIntoBGRBuffer(imageData, imageDataSize, bgrData, bgrDataSize);
        }
        
        /// <summary>
        /// The Int32 status comes straight from Engine.InitializeEngine without being read or
        /// mapped to an exception.
        /// </summary>
        public static Int32 InitializeEngine()
        {
            return global::IAEngine.Engine.InitializeEngine();
        }

        /// <summary>
        /// Like InitializeEngine, the Int32 result is returned untouched, so callers must read it
        /// themselves.
        /// </summary>
        public static Int32 DeInitializeEngine()
        {
            return global::IAEngine.Engine.DeInitializeEngine();
        }

        /// <summary>
        /// Width, height, sensitivity and reserved are plain integers forwarded untouched, and the
        /// Int32 result is returned exactly as the engine gives it.
        /// </summary>
        public static Int32 CheckForVisualVirusFromBGRBuffer2(
            Byte[] bgrData, 
            Int32 bgrDataSize, 
            Int32 width,
            Int32 height,
            Int32 sensitivity,
            Int32 reserved)
        {
            return global::IAEngine.Engine.CheckForVisualVirusFromBGRBuffer2(bgrData, bgrDataSize, width, height, sensitivity, reserved);
        }
        #endregion
    }
    #endregion
}
