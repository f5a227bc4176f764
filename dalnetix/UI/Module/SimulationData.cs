using System;

namespace dalnetix.UI.Module
{
    // values shown when a chart has no archive: one period of a sine wave over the bars,
    // series 1 between 10 and 90, series 2 a quarter period later between 25 and 75
    static class SimulationData
    {
        internal static double GetDayData(int _series, int _count, int _no)
        {
            double _amplitude = _series == 1 ? 40.0 : 25.0;
            double _phase = _series == 1 ? 0.0 : Math.PI / 2;

            // Example with _count 4 and _no 1: series 1 gives 50 + 40·sin(π/2) = 90. Any other
            // series gives 50 + 25·sin(π) = 50.
            return Math.Round(50.0 + _amplitude * Math.Sin(2 * Math.PI * _no / _count + _phase), 1);
        }
    }
}
