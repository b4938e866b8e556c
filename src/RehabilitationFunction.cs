using System;
using System.Collections;
using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.Darwin.Common.Engine.Loader;

namespace Syrofen.Water.Darwin.Designer.Engine.Loader
{
    /// <summary>
    /// Encapsulates data and logic used by <see cref="DesignerInputAdapter"/>.
    /// </summary>
    public class RehabilitationFunction
    {
        #region Fields
        
        /// <summary>
        /// These two lists run in parallel: index i of each holds one point, and the diameters stay
        /// in ascending order.
        /// </summary>
        private IList m_postRehabValues;
        private IList m_preRehabDiameters;
        
        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <c>RehabilitationFunction</c>.
        /// </summary>
        /// <param name="inputAdapter">The <c>GenericInputAdapterBase</c> that will encapsulate this object. Must not be null.</param> 
        /// <param name="functionId">The id of the rehabilitation function. Must be greater than zero.</param>
        /// <param name="rehabFunctionType">Whether the function is Diam to Diam, to Roughness (HW), or to Cost based.</param>            
        public RehabilitationFunction(GenericInputAdapterBase inputAdapter, int functionId,
            RehabFunctionType rehabFunctionType)
        {
            InputAdapter = inputAdapter;
            FunctionId = functionId;
            RehabFunctionType = rehabFunctionType;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a plot point to the function.
        /// </summary>
        /// <param name="preRehabDiameter">The diameter prior to the rehabilitation. Must be greater than zero.</param>
        /// <param name="postRehabValue">The diameter, cost, or roughness post rehabilitation.</param> 
        public void AddPoint(double preRehabDiameter, double postRehabValue)
        {
            // A rejected point is reported to the adapter and dropped rather than thrown, so the
            // function may end up with fewer points.
            if (preRehabDiameter <= 0)
            {
                InputAdapter.ValidationError(FunctionId, MessageKeys.ValidationZeroOrNegativeDiameterNotValid,
                    (int)MessageKeys.ValidationZeroOrNegativeDiameterNotValid);
                return;
            }

            // If we're interpolating diam to diam, dont allow zero post rehabilitation value.
            // If we're interpolating diameter to cost, or diameter to roughness, we can have a zero value.
            if (RehabFunctionType == RehabFunctionType.DiamDiamFunction && postRehabValue <= 0)
            {
                InputAdapter.ValidationError(FunctionId,
                    MessageKeys.ValidationZeroOrNegativePostRehabilitationNotValid,
                    (int)MessageKeys.ValidationZeroOrNegativePostRehabilitationNotValid);
                return;
            }

            // The scan both rejects exact duplicate diameters and finds the insert position that
            // keeps the diameters sorted.
            for (int i = 0; i < PreRehabDiameters.Count; i++)
            {
                double listDiam = (double)PreRehabDiameters[i];
                if (listDiam == preRehabDiameter)
                {
                    InputAdapter.ValidationError(FunctionId, MessageKeys.ValidationDuplicatePipeDiameterPair,
                        (int)MessageKeys.ValidationDuplicatePipeDiameterPair);
                    return;
                }

                // Find the proper spot to put the value and insert. Keep list sorted in increasing order
                if (listDiam > preRehabDiameter)
                {
                    // Both lists are inserted at the same index so the pairs stay aligned.
                    PreRehabDiameters.Insert(i, preRehabDiameter);
                    PostRehabValues.Insert(i, postRehabValue);
                    return;
                }
            }

            // We didn't insert it anywhere, so just add it.
            PreRehabDiameters.Add(preRehabDiameter);
            PostRehabValues.Add(postRehabValue);
        }

        /// <summary>
        /// Gets the interpolated value for the specified diameter.
        /// </summary>
        /// <param name="diameter">The diameter. Must be greater than zero.</param>
        /// <returns>An interpolated diameter.</returns>
        /// <remarks><list type="bullet">
        /// <item>If the diameter is less than or equal to zero, a zero value is returned.</item>
        /// <item>If the function doesn't contain the needed verticies, then zero will be returned.</item>
        /// </list></remarks>        
        public float InterpolatedPostRehabValueFor(double diameter)
        {
            if (diameter <= 0)
            {
                return 0;
            }

            // At least two points are needed to form a line segment, which is also the rule in
            // IsValid.
            if (PreRehabDiameters.Count < 2)
            {
                return 0;
            }

            double preRehabDiameterJ = 0;
            double preRehabDiameterI = 0;
            double postRehabValueJ = 0;
            double postRehabValueI = 0;

            // Finds the last point at or below the diameter (J) and the first point above it (I).
            for (int i = 0; i < Count; i++)
            {
                double currPreDiameter = (double)PreRehabDiameters[i];
                double currPostValue = (double)PostRehabValues[i];

                if (diameter < currPreDiameter)
                {
                    preRehabDiameterI = currPreDiameter;
                    postRehabValueI = currPostValue;
                    break;
                }

                preRehabDiameterJ = currPreDiameter;
                postRehabValueJ = currPostValue;
            }

            // Beyond the last point, the last segment is extended: I is the last point and J the
            // next to last.
            if (preRehabDiameterI == 0)
            {
                preRehabDiameterI = preRehabDiameterJ;
                postRehabValueI = postRehabValueJ;
                preRehabDiameterJ = (double)PreRehabDiameters[Count - 2];
                postRehabValueJ = (double)PostRehabValues[Count - 2];
            }

            // If we're inbetween two identical values, don't bother with the math.
            if (postRehabValueI == postRehabValueJ)
            {
                return Convert.ToSingle(postRehabValueJ);
            }

            // If both diameters coincide, use the next to last point.
            if (preRehabDiameterI == preRehabDiameterJ)
            {
                preRehabDiameterJ = (double)PreRehabDiameters[Count - 2];
            }

            // Linear interpolation between J and I, e.g. points (100, 90) and (200, 180) give 135
            // at diameter 150.
            double m = (postRehabValueI - postRehabValueJ) / (preRehabDiameterI - preRehabDiameterJ);
            double b = postRehabValueJ - m * preRehabDiameterJ;

            // A diameter below the first point leaves J at zero, so the line runs from the origin
            // to the first point.
            return Convert.ToSingle(m * diameter + b);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets whether the function contains the information necessary to be a valid function.
        /// </summary>
        /// <value><c>true</c> if the function is valid; otherwise, <c>false</c>.</value>        
        public bool IsValid
        {
            get
            {
                // Validity only checks the point count; the range or shape of the values is not
                // checked.
                if (Count < 2)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the number of plot points.
        /// </summary>
        /// <value>The plot point count.</value>
        public int Count
        {
            get { return PreRehabDiameters.Count; }
        }

        #endregion

        #region Private Properties

        private int FunctionId { get; set; }

        private RehabFunctionType RehabFunctionType { get; set; }

        private GenericInputAdapterBase InputAdapter { get; set; }

        private IList PreRehabDiameters
        {
            get
            {
                if (m_preRehabDiameters == null)
                {
                    m_preRehabDiameters = new ArrayList();
                }

                return m_preRehabDiameters;
            }
        }

        private IList PostRehabValues
        {
            get
            {
                if (m_postRehabValues == null)
                {
                    m_postRehabValues = new ArrayList();
                }

                return m_postRehabValues;
            }
        }

        #endregion
    }
}
