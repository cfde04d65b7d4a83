// Stand-in for the phone's accelerometer (Microsoft.Devices.Sensors), a device this desktop lacks: the tilt
// comes from the environment variable ACCELEROMETER as "x,y,z"; without it there is no sensor.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Microsoft.Devices.Sensors
{
    public class AccelerometerReading
    {
        public Vector3 Acceleration;
    }

    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading;
    }

    public class Accelerometer
    {
        public static bool IsSupported
        {
            get { return Environment.GetEnvironmentVariable("ACCELEROMETER") != null; }
        }

        public event EventHandler<SensorReadingEventArgs<AccelerometerReading>> CurrentValueChanged;

        public void Start()
        {
            float[] v = Array.ConvertAll(Environment.GetEnvironmentVariable("ACCELEROMETER").Split(','),
                s => float.Parse(s, CultureInfo.InvariantCulture));
            AccelerometerReading reading = new AccelerometerReading { Acceleration = new Vector3(v[0], v[1], v[2]) };
            // The sensor reports on its own thread.
            Task.Run(() => CurrentValueChanged?.Invoke(this,
                new SensorReadingEventArgs<AccelerometerReading> { SensorReading = reading }));
        }
    }
}
