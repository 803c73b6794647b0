/* IllicitFilter.cs
 * 
 * Contains both the Illicitness Management classes and the Illicit Filter themselves.
 */
using System;
using System.IO;
using System.Drawing;

namespace Melmeto.Common.Imaging
{
    /// <summary>
    /// Represents an Illicitness measurment
    /// </summary>
    public class Illicitness
    {
        /// <summary>
        /// Construct an Illicitness measurement using the result obtained from the IllicitFilter
        /// </summary>
        /// <param name="result">The result obtained from the IllicitFilter</param>
        public Illicitness(float result)
        {
            // Below 50 is Clean, above 74 is explicit, and 50 to 74 inclusive is Suspected;
            // fractional scores such as 74.5 also band as explicit.
            this.Result = result;
            if (this.Result < 50)
                Band = IllicitLevel.Clean;
            else if (this.Result > 74)
                Band = IllicitLevel.Porn;
            else 
                Band = IllicitLevel.Suspect;
        }

        /// <summary>
        /// Construct an invalid Illicitness, specify the illicit band this measurement represents.
        /// </summary>
        /// <param name="band">The illicit band that this measurement represents</param>
        public Illicitness(IllicitLevel band)
        {
            // Result is 0 here, so it must not be re-banded from Result.
            this.Band = band;
            this.Result = 0.0f;
        }

        /// <summary>
        /// The result obtained from the filter
        /// </summary>
        public float Result { get; set; }

        /// <summary>
        /// The illicit band the result belongs to
        /// </summary>
        public IllicitLevel Band { get; internal set; }
    }

    /// <summary>
    /// Filters images checking for illicit image content.
    /// </summary>
    public class IllicitFilter : IDisposable
    {
        /// <summary>
        /// The possible errors that can occurr during a Measure call.
        /// </summary>
        public enum MeasureError
        {
            /// <summary>
            /// There is no error
            /// </summary>
            None,

            /// <summary>
            /// The passed data stream was not an Image
            /// </summary>
            InvalidImage,

            /// <summary>
            /// The passed data stream could not be decoded
            /// </summary>
            DecodingFailed,

            /// <summary>
            /// Too much data was passed to the IllicitFilter
            /// </summary>
            StreamTooBig,

            /// <summary>
            /// The passed image was too small to detect illicit content in.
            /// </summary>
            ImageBelowMinimumThreshold,

            /// <summary>
            /// The calling application may not use the image engine (set by the image analyzer, 027).
            /// </summary>
            UnsupportedApplication
        }

        /// <summary>
        /// Encapsulates the result of attempting to measure an illicitness level.
        /// </summary>
        public class MeasureResult
        {
            /// <summary>
            /// The error encountered whilst measuring. This is only valid if this instance is representing a failure.
            /// </summary>
            public MeasureError Error { get; private set; }

            /// <summary>
            /// The Illicitness level result of the Illicit filter measurement
            /// </summary>
            public Illicitness Level { get; private set; }

            /// <summary>
            /// Construct a failed MeasureResult
            /// </summary>
            /// <param name="error">The error encountered.</param>
            public MeasureResult(MeasureError error)
            {
                this.Error = error;
            }

            /// <summary>
            /// Construct a success MeasureResult
            /// </summary>
            /// <param name="level">The level the filter encountered.</param>
            public MeasureResult(Illicitness level)
            {
                this.Level = level;
            }
        }

        /// <summary>
        /// Process-wide; the engine is set up by the first filter built, and later instances skip
        /// it.
        /// </summary>
        private static bool _engineInitialized = false;

        /// <summary>
        /// Construct, specifying the sensitivity to be used when measuring images.
        /// </summary>
        /// <param name="sensitivity">Sensitivity level of the IllicitFilter</param>
        public IllicitFilter(Sensitivity sensitivity)
        {
            this.Sensitivity = sensitivity;

            if (!_engineInitialized)
            {
                IAMethods.InitializeEngine();
            }

            _engineInitialized = true;
        }

        /// <summary>
        /// Construct, using the Normal sensitivity
        /// </summary>
        public IllicitFilter()
            : this(Sensitivity.Medium)
        {
        }

        /// <summary>
        /// The filter swnsitivity to be used when measuring images.
        /// </summary>
        public Sensitivity Sensitivity { get; set; }

        /// <summary>
        /// Translate from Sensitivity to an integer value
        /// </summary>
        private int SensitivityValue
        {
            // Higher sensitivity gives a larger value, from 45 to 85; unknown values fall back to
            // Normal's 65.
            get
            {
                switch (this.Sensitivity)
                {
                    case Sensitivity.VeryHigh:
                        return 85;
                    case Sensitivity.High:
                        return 75;
                    case Sensitivity.Medium:
                        return 65;
                    case Sensitivity.Low:
                        return 55;
                    case Sensitivity.VeryLow:
                        return 45;
                    default:
                        return 65;
                }
            }
        }

        /// <summary>
        /// Determines if a given byte array is a valid Image or not
        /// </summary>
        /// <param name="data">The data being tested</param>
        /// <param name="dataSize">Not used</param>
        /// <returns>If the data provided is a valid image.</returns>
        public bool IsImage(byte[] data, int dataSize)
        {
            int width = 0, height = 0, stride = 0;
            // dataSize is ignored; the array's own length is passed.
            return IAMethods.CheckIfImageIsValid(data, data.Length, ref width, ref height, ref stride);
        }

        /// <summary>
        /// Measures a stream of image data for illicit content.
        /// </summary>
        /// <param name="data">The stream of image data to be examined.</param>
        /// <param name="minWidth">The minimum acceptable image width, below which no illicit content will be detected.</param>
        /// <param name="minHeight">The minimum acceptable image height, below which no illicit content will be detected.</param>
        /// <exception cref="System.IO.InvalidDataException">If the image is found to be invalid, or could not be decoded</exception>
        /// <returns>The Illicitness measurement result</returns>
        public Illicitness Measure(byte[] data, int minWidth, int minHeight)
        {
            // Errors other than those listed fall to the default branch and return Level, which is
            // null for a failed result.
            MeasureResult result = InternalMeasure(data, minWidth, minHeight);

            if (result.Error == MeasureError.None)
            {
                return result.Level;
            }

            switch (result.Error)
            {
                case MeasureError.InvalidImage:
                    throw new InvalidDataException("The passed data is not a valid image");
                case MeasureError.ImageBelowMinimumThreshold:
                    throw new InvalidDataException("The image is below the minimum specified dimensions");
                case MeasureError.DecodingFailed:
                    throw new InvalidDataException("The image data could not be decoded into BGR");
                default:
                    return result.Level;
            }
        }

        private MeasureResult InternalMeasure(byte[] data, int minWidth, int minHeight)
        {
            MeasureResult result;
            int width = 0, height = 0, stride = 0;
            if (!IAMethods.CheckIfImageIsValid(data, data.Length, ref width, ref height, ref stride))
            {
                result = new MeasureResult(MeasureError.InvalidImage);
            }
            else if (width < minWidth || height < minHeight)
            {
                result = new MeasureResult(MeasureError.ImageBelowMinimumThreshold);
            }
            else
            {
                // The buffer is sized from the stride value reported by the validity check.
                byte[] imageBuffer = new byte[stride];
                if (!IAMethods.DecodeImageIntoBGRBuffer(data, data.Length, imageBuffer, stride))
                {
                    result = new MeasureResult(MeasureError.DecodingFailed);
                }
                else
                {
                    Illicitness level = ProcessReturn(
                        IAMethods.CheckForVisualVirusFromBGRBuffer2(
                        imageBuffer,
                        stride,
                        width,
                        height,
                        this.SensitivityValue,
                        -1));
                    result = new MeasureResult(level);
                }
            }
            return result;
        }


        public Illicitness Measure(string fileName, int minWidth, int minHeight)
        {
            return Measure(File.ReadAllBytes(fileName), minWidth, minHeight);
        }

        /// <summary>
        /// Measures a stream of image data for illicit content.
        /// </summary>
        /// <param name="data">The stream of image data to be examined.</param>
        /// <param name="minWidth">The minimum acceptable image width, below which no illicit content will be detected.</param>
        /// <param name="minHeight">The minimum acceptable image height, below which no illicit content will be detected.</param>
        /// <param name="level">The illicitness measurement result</param>
        /// <returns>The MeasureResult result.</returns>
        public MeasureResult TryMeasure(byte[] data, int minWidth, int minHeight, out Illicitness level)
        {
            // Callers get a Nothing level on failure rather than null.
            level = new Illicitness(IllicitLevel.Nothing);

            MeasureResult result = this.InternalMeasure(data, minWidth, minHeight);

            if (result.Error == MeasureError.None)
            {
                level = result.Level;
            }

            return result;
        }

        /// <summary>
        /// Engine codes -2 and -3 are special; other values are rescaled into the 0 to 100 score
        /// banded by Illicitness.
        /// </summary>
        private Illicitness ProcessReturn(int engineValue)
        {
            Illicitness level = new Illicitness(IllicitLevel.Nothing);

            if (engineValue == -2)
            {
                //  Read fail
                level = new Illicitness(IllicitLevel.ScanningNotSupported);
            }
            else if (engineValue == -3) // image too small
            {
                // An image too small for the engine counts as Clean, not as an error.
                level = new Illicitness(IllicitLevel.Clean);
            }
            else
            {
                float upper = 0.0f;
                float lower = 0.0f;
                float moveBy = 0.0f;
                float result = 0.0f;

                // Each range is shifted to its lower bound, divided by its span factor and moved
                // into its band: 0 to 299 gives about 0 to 50, 300 to 599 gives 50 to about 74,
                // and 600 to 10000 gives 75 to 100.
                if (
                    ((engineValue >= 0) && (engineValue <= 299))
                    )
                {
                    upper = 6.00f;
                    lower = 0.00f;
                    moveBy = 0.00f;
                }
                else if (
                    ((engineValue >= 300) && (engineValue <= 599))
                    )
                {
                    // Example: 450 minus 300 is 150, divided by 12.46 gives about 12.04, plus 50
                    // gives about 62, which bands as Suspected.
                    upper = 12.46f;
                    lower = 300.00f;
                    moveBy = 50f;
                }
                else if (
                    ((engineValue >= 600) && (engineValue <= 10000))
                    )
                {
                    // Example: 10000 minus 600 is 9400, divided by 376 gives 25, plus 75 gives
                    // 100.
                    upper = 376.00f;
                    lower = 600.00f;
                    moveBy = 75.00f;
                }

                // Values outside every range, such as other negatives or above 10000, keep upper
                // at 0, so the division yields infinity or NaN.
                result = engineValue;

                result -= lower;
                result /= upper;
                result += moveBy;

                level = new Illicitness(result);
            }

            return level;
        }

        public void Dispose() {
        }
    }
}
