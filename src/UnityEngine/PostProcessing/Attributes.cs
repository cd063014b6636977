using System;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Only stores the bound; nothing in this class clamps the marked field.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public sealed class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the method in the settings object that draws the
        /// trackball.
        /// </summary>
        public readonly string method;

        /// <summary>
        /// The method name is stored as given and not checked against the settings object.
        /// </summary>
        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// An attribute used for grouping trackball properties together.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute { }
}
