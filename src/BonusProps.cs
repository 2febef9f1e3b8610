using System.Collections.Generic;
using UnityEngine;
using QuameVik;

public class BonusProps : MonoBehaviour
{


    public SpriteRenderer renderer;


    /// <summary>
    /// Shared with the spawner. Init must run before any trigger, or this is null.
    /// </summary>
    private LinkedList<BonusProps> propsList;
    private PowerUpPropsType pType;

    public void Init(LinkedList<BonusProps> bonusList, PowerUpPropsType type)
    {
        propsList = bonusList;
        pType = type;
        renderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.propBoxSprite;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        CharacterManager cm = other.gameObject.GetComponentInParent<CharacterManager>();
        // Only objects with a CharacterManager in their parents collect it, and only once: a second
        // collider in the same frame finds it already out of the list.
        if (cm != null && propsList.Contains(this))
        {
            cm.OnCollectPowerUp(pType);
            // Removed from the shared list before being destroyed, so the list holds no destroyed
            // entries.
            propsList.Remove(this);
            // PowerUpPropsType.MAX skips the effect and the sound.
            if (pType != PowerUpPropsType.MAX)
            {
                EffectManager.Instance.PlayEffect(EffectType.BoxExplosion, transform.position, Quaternion.identity);
                AudioManager.Instance.PlayTone(ToneType.collectGun);
            }
            Destroy(gameObject);
        }
    }
}
