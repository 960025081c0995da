using System.Windows.Media.Media3D;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    public static class MathUtils
    {
        /// <summary>
        /// Signed distance of the measured point from the nominal point along the nominal vector.
        /// </summary>
        public static double CalculateFeatureTValue(Point3D nominal, Point3D measured, Vector3D vector)
        {
            vector.Normalize();
            return Vector3D.DotProduct(measured - nominal, vector);
        }
    }
}
