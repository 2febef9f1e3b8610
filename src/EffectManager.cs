/*
 * Keeps a static Instance, set in Awake and cleared in OnDestroy. PlayEffect makes an empty object
 * named after the effect type, marks it with ParticleWrapper, places and parents it, and destroys
 * it a second later.
 */
using UnityEngine;

/// <summary>
/// Scene singleton that plays effects as placeholder objects that remove themselves.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void PlayEffect(EffectType type, Vector3 position, Quaternion rotation, Transform parent = null, bool flag = true)
    {
        GameObject effect = new GameObject(type.ToString());
        effect.AddComponent<ParticleWrapper>();
        effect.transform.position = position;
        effect.transform.rotation = rotation;
        effect.transform.SetParent(parent);
        Destroy(effect, 1f);
    }
}
