/*
 * Starts the device accelerometer, if the platform supports one, and copies each new reading's
 * acceleration into a public vector that callers poll.
 */
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;

namespace SeminarPraha_1_vzor
{
    public class AccelerometerInput
    {
        /// <summary>
        /// Stays zero when no accelerometer is supported or before the first reading arrives.
        /// </summary>
        public Vector3 RawValue;
        Accelerometer acc;

        public void StartReading()
        {
            if (Accelerometer.IsSupported)
            {
                acc = new Accelerometer();
                acc.CurrentValueChanged += acc_CurrentValueChanged;
                acc.Start();
            }
        }

        void acc_CurrentValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e)
        {
            RawValue = e.SensorReading.Acceleration;
        }
    }
}
