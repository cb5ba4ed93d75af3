using UnityEngine;

/// <summary>
/// The clips a unit plays for each kind of sound.
/// </summary>
public class UnitSounds : MonoBehaviour
{
    public enum SoundType
    {
        AmmoDepleted,
        InvalidAction
    }

    public EnumVariantDict<SoundType, AudioClip> clips = new EnumVariantDict<SoundType, AudioClip>();
}
