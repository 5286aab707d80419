/*
 * Stand-in for the device's tilt sensor. Each reading comes from the environment variable
 * GSENSOR as "x,y,z", and is 0,0,0 when it is unset, so a run can tilt the device.
 */
using System;
using System.Globalization;

namespace Sensors
{
    public struct GVector
    {
        public double X;
        public double Y;
        public double Z;
    }

    public interface IGSensor : IDisposable
    {
        GVector GetGVector();
    }

    public static class GSensorFactory
    {
        public static IGSensor CreateGSensor()
        {
            return new EnvironmentGSensor();
        }

        private class EnvironmentGSensor : IGSensor
        {
            public GVector GetGVector()
            {
                GVector vector = new GVector();
                string value = Environment.GetEnvironmentVariable("GSENSOR");
                if (!string.IsNullOrEmpty(value))
                {
                    string[] parts = value.Split(',');
                    vector.X = double.Parse(parts[0], CultureInfo.InvariantCulture);
                    vector.Y = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    vector.Z = double.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                return vector;
            }

            public void Dispose()
            {
            }
        }
    }
}
