/*
 * Extends float collections with a sample standard deviation.
 */
using System.Collections.Generic;

namespace Brasatra.RMS.Utilities.Extensions;

public static class FloatExtensions
{
    /// <summary>
    /// Calculates the Standard Deviation.
    /// </summary>
    /// <param name="values">The values from which to calculate the stddev</param>
    /// <returns>The calculated STDDEV based on the provided collection of floats</returns>
    public static float StdDev(this ICollection<float> values)
    {
        var ret = 0f;
        var count = values.Count;
        // With zero or one value, the method returns 0 and never divides by zero. With values
        // 2,4,4,4,5,5,7,9 the mean is 5 and the squared deviations sum to 32, so the result is
        // sqrt(32/7), about 2.138.
        if (count > 1)
        {
            //Compute the Average      
            double avg = values.Average();
            //Perform the Sum of (value-avg)^2      
            double sum = values.Sum(d => (d - avg) * (d - avg));
            //Put it all together      
            ret = (float)Math.Sqrt(sum / (count - 1));
        }
        return ret;
    }
}
