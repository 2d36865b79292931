/// <summary>
/// Sound setting values; zero, the default, means sound is on.
/// </summary>
public enum SoundState
{
    sound_on = 0,
    sound_off = 1,
}
