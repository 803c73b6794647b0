/*
 * Wraps a Sensitivity value so that ToString returns the text
 * EnumDescriptionAttribute.GetDescription gives for it.
 */
namespace Melmeto.Common.Imaging
{
    public class SensitivityRenderer
    {
        public SensitivityRenderer(Sensitivity sensitivity)
        {
            this.Sensitivity = sensitivity;
        }

        public override string ToString()
        {
            return EnumDescriptionAttribute.GetDescription(Sensitivity);
        }

        public Sensitivity Sensitivity { get; private set; }
    }
}
