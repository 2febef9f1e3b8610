/*
 * Runs one spawned pickup, either a gun box or a power-up, from spawn until it is collected or
 * times out. PropsGenerator instantiates it and calls InitGun or Init in the same frame, so Start,
 * which runs later, already sees the kind when it launches the Remove timeout. A gun box not
 * placed at a fixed point falls in Update until a trigger contact lands it. A character contact
 * hands the gun or power-up to CharacterManager. Collecting and timing out both free the spawn
 * slot through PropsGenerator.RemovePropsListNow.
 */
using UnityEngine;
using System.Collections;

public class Props : MonoBehaviour {

	public event System.EventHandler<PlatformerPro.ItemEventArgs> PropsCollected;

	public const float gunPropsYShift = 0.8f;

	public const float PowerUpPropsYShift = 1f;

	public SpriteRenderer profileSpriteRenderer;

	public Rigidbody2D rgdbody2D;

	/// <summary>
	/// Power-up kind, set only by Init; gun boxes keep the enum default.
	/// </summary>
	private PowerUpPropsType type;

	/// <summary>
	/// Chooses between gun handling and power-up handling in OnTriggerEnter2D and Remove.
	/// </summary>
	private ObjectType propsType;

	private int gunID;

	private bool gunBornFall;

	/// <summary>
	/// Per-frame downward step in world units, starting at zero and growing while gunBornFall is
	/// true.
	/// </summary>
	private float fallSpeed;

	// Index of the occupied props spawn point
	[HideInInspector]
	public int positionIndex;

	private float activeTime;

	/// <summary>
	/// Reads the active time for the current power-up kind from a fixed slot of powerUpPropsArray
	/// and caches it in activeTime; kinds not listed return 10 and leave the cache unchanged.
	/// </summary>
	public float ActiveTime {
		get {
			switch (type) {
			case PowerUpPropsType.AddLife:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [0].activeTime;
				return activeTime;
			case PowerUpPropsType.JetPack:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [1].activeTime;
				return activeTime;
			case PowerUpPropsType.MiniMize:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [2].activeTime;
				return activeTime;
			case PowerUpPropsType.Shield:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [3].activeTime;
				return activeTime;
			case PowerUpPropsType.SpeedUp:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [4].activeTime;
				return activeTime;
			case PowerUpPropsType.ThreeJump:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [5].activeTime;
				return activeTime;
			case PowerUpPropsType.Transparent:
				activeTime = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [6].activeTime;
				return activeTime;
			default:
				return 10;
			}
		}
	}

	void Start () {
        // Life time exceedes, remove this instance
		StartCoroutine (Remove ());
	}

	void Update () {
		// Moves by fallSpeed each frame, then raises it by 0.3 per second of elapsed time; after
		// one second of falling the box moves 0.3 units per frame, so the fall rate depends on
		// frame rate.
		if (gunBornFall) {
			transform.Translate (fallSpeed * new Vector3 (0, -1, 0));
			fallSpeed += Time.deltaTime * 0.3f;

		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		int otherLayer = other.gameObject.layer;
		if (propsType == ObjectType.Gun) {
			// Landing check: a contact on layer 0, or on layer 9 when guns do not spawn at fixed
			// points, stops the fall. It parks the box 0.8 units above the other object's pivot
			// with gravity off, setting both the rigidbody and the transform so they agree.
			if (otherLayer == 0 || (otherLayer == 9 && !DataCenter.Instance.CurrentMapData.fixedPointBornGun)) {
				gunBornFall = false;
				Vector3 pos = new Vector3 (
					              transform.position.x,
					              other.transform.position.y + gunPropsYShift,
					              0);
				rgdbody2D.gravityScale = 0;
				rgdbody2D.position = pos;
				transform.position = pos;

			}

            // Picked up by a character
            if (other.gameObject.layer == 10 || other.gameObject.layer == 17) {
				EffectManager.Instance.PlayEffect(EffectType.BoxExplosion, transform.position, Quaternion.identity);
				QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.collectGun);
				// The collider may belong to a child of the character, so the manager is searched
				// up the parent chain; without one the box stays in play.
				CharacterManager cm = other.gameObject.GetComponentInParent<CharacterManager>();
				if (cm != null) {
					cm.OnCollectGun(gunID);
                    // Frees the slot before Destroy; destroying the object also ends the Remove
                    // coroutine, so the timeout never frees it again.
                    PropsGenerator.Instance.RemovePropsListNow(transform, positionIndex);
					Destroy(gameObject);
				}
			}
		} else if (other.gameObject.GetComponentInParent<CharacterManager>() != null) {
			// Power-up path: any collider with a CharacterManager parent collects it, but only
			// layer 10 contacts add to the Props statistic.
			EffectManager.Instance.PlayEffect(EffectType.Disappear, transform.position, Quaternion.identity);
			QuameVik.AudioManager.Instance.PlayTone(QuameVik.ToneType.collectPowerUp);
			DoCollect(other);
			if (otherLayer == 10) DataCenter.Instance.GameStatistic.Props++;
		}
	}

	/// <summary>
	/// Virtual so subclasses can change what collecting grants; the base version grants type to the
	/// character, frees the slot and then hides the prop.
	/// </summary>
	protected virtual void DoCollect(Collider2D other) {

		CharacterManager cm = other.gameObject.GetComponentInParent<CharacterManager>();
		if (cm != null) {
			cm.OnCollectPowerUp(type);
            PropsGenerator.Instance.RemovePropsListNow(transform,positionIndex);
			// The slot is freed here, so Remove's timeout must not free it again.
			StopAllCoroutines();
			StartCoroutine(DoEventForCollect(other,cm));
		}
	}
	
	/// <summary>
	/// Only the BoxCollider2D on the root object is disabled; colliders of other types or on
	/// children stay enabled. The object is deactivated at the end, not destroyed.
	/// </summary>
	protected IEnumerator DoEventForCollect(Collider2D character, CharacterManager cm)
	{
		// don't multi collide
		BoxCollider2D collider=gameObject.GetComponent<BoxCollider2D>();
		if(collider!=null){
			collider.enabled=false;
		}
		
		// don't draw
		SpriteRenderer[] sprites=gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sr in sprites){
			if(sr!=null){
				sr.enabled=false;
			}
		}
		// The object stays alive but hidden for the character's active time before it is
		// deactivated. Remove's coroutine was stopped on collect, so it never frees the slot a
		// second time.
		yield return new WaitForSeconds(cm.ActiveTimeTemp);
		gameObject.SetActive(false);
	}


	/// <summary>
	/// Must be called right after instantiation, before Start runs, so Remove picks the gun
	/// lifetime. A free-falling box (fixedPosition false) starts with fallSpeed 0 and uses the
	/// plain box sprite; a fixed one never falls.
	/// </summary>
	public void InitGun(int id, int pIndex,bool fixedPosition) {
		gunBornFall =  !fixedPosition;
		gunID = id;
		positionIndex = pIndex;
		propsType = ObjectType.Gun;
		rgdbody2D = GetComponent<Rigidbody2D>();
		if (fixedPosition) {
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.fixedPositionGunBoxSprite;
		} else {
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.propBoxSprite;
		}
        // Disable the shadow of gun box
		transform.Find("yinying").gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the power-up kind and picks the sprite from a fixed powerUpPropsArray slot per kind; a
	/// kind outside the switch keeps the prefab's sprite.
	/// </summary>
	public void Init (PowerUpPropsType propType, int index) {
		positionIndex = index;
		propsType = ObjectType.PowerUpProps;
		type = propType;

		switch (type) {
		case PowerUpPropsType.AddLife:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [3].profileSprite;
			break;
		case PowerUpPropsType.JetPack:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [1].profileSprite;
			break;
		case PowerUpPropsType.MiniMize:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [4].profileSprite;
			break;
		case PowerUpPropsType.Shield:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [2].profileSprite;
			break;
		case PowerUpPropsType.SpeedUp:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [0].profileSprite;
			break;
		case PowerUpPropsType.ThreeJump:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [5].profileSprite;
			break;
		case PowerUpPropsType.Transparent:
			profileSpriteRenderer.sprite = DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpPropsArray [6].profileSprite;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Waits the gun or power-up lifetime from config, chosen by propsType when Start launches it,
	/// then destroys the prop and frees its slot. Destroy takes effect at the end of the frame, so
	/// the transform is still valid for the list removal.
	/// </summary>
	private IEnumerator Remove()
	{
		if (propsType == ObjectType.Gun) {
			yield return new WaitForSeconds (DataCenter.Instance.GameData.PowerUpPropsConfig.gunLiveTime);
		} else {
			yield return new WaitForSeconds (DataCenter.Instance.GameData.PowerUpPropsConfig.powerUpsLiveTime);
		}
		Destroy (gameObject);
        PropsGenerator.Instance.RemovePropsListNow(transform,positionIndex);
	}
}
