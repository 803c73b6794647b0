using System.Drawing.Drawing2D;

namespace Melmeto.Common.Imaging
{
    /// <summary>
    /// Holds a GDI+ Matrix as its six float elements so the transform can be serialized.
    /// </summary>
    [System.Serializable]
    public class MatrixSurrogate
    {
        
        // We need something in the class to actually hold the surrogate data.
        private float[] _matrix;

        // Need the default constructor.
        public MatrixSurrogate()
        {
            using (var identity = new Matrix()) Matrix = identity;
        }

        // Helper constructor to make converting back and forth easy.
        public MatrixSurrogate(Matrix matrix)
        {
            Matrix = matrix;
        }

        public MatrixSurrogate(MatrixSurrogate other)
        {
            using (var source = other.Matrix) Matrix = source;
        }

        // This is where we actually do the "magic".
        public Matrix Matrix
        {
            // Each read builds a new Matrix, so changing the returned object does not change the
            // stored elements.
            get
            {
                // Build a new matrix from the stored elements
                return new Matrix(_matrix[0], _matrix[1], _matrix[2], _matrix[3], _matrix[4], _matrix[5]);
            }
            // The six elements are copied when set, so later changes to the source matrix are not
            // seen here.
            set
            {
                // Store a copy of the elements
                _matrix = value.Elements.Clone() as float[];
            }
        }
    }
}
