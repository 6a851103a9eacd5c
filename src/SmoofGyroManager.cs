using UnityEngine;

public class SmoofGyroManager : MonoSingleton<SmoofGyroManager>
{
    // Smoothing time of the reading in hundredths of a second; 0 reads the gyro as it is.
    public float smoothDampSpeed = 10f;

    bool _relative;
    float _relativeZero, _z, _velocity;
    int _frame = -1;

    // Reads the turn relative to the attitude at the moment this was switched on.
    public bool toggleEulerZandRelative
    {
        get { return _relative; }
        set
        {
            if (value && !_relative)
                _relativeZero = Input.gyro.attitude.eulerAngles.z;
            _relative = value;
        }
    }

    public override void AwakeSingleton()
    {
        Input.gyro.enabled = true;
        _z = Mathf.DeltaAngle(0f, ReadZ());
    }

    // The device's turn about the screen's normal in degrees; continuous, it does not wrap at 360.
    public float GetDeviceOrientationZ()
    {
        if (_frame != Time.frameCount)
        {
            _frame = Time.frameCount;
            float target = ReadZ();
            if (smoothDampSpeed > 0f)
                _z = Mathf.SmoothDampAngle(_z, target, ref _velocity, smoothDampSpeed / 100f);
            else
                _z += Mathf.DeltaAngle(_z, target);
        }
        return _z;
    }

    float ReadZ()
    {
        return Input.gyro.attitude.eulerAngles.z - (_relative ? _relativeZero : 0f);
    }
}
