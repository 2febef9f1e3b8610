/*
 * Pooled shell casing. Init adds a sprite renderer and a Rigidbody2D, and show places the casing
 * in world space and pushes it. After lifeTime seconds, Remove freezes it, parents it back under
 * the pool and returns it to the queue.
 */
using PlatformerPro;
using UnityEngine;
using System.Collections.Generic;

public class Cartridge : MonoBehaviour
{
    private Sprite sprite;
    private float lifeTime;
    private Queue<Cartridge> cartridgeQueue;
    private Transform parent;

    private Rigidbody2D rgd2D;

    public void Init(Queue<Cartridge> queue, Sprite sprt, float time, Transform pParent)
    {
        cartridgeQueue = queue;
        sprite = sprt;
        lifeTime = time;
        parent = pParent;
        // Components are added here rather than fetched, so Init must run only once per object.
        SpriteRenderer sptRdr = gameObject.AddComponent<SpriteRenderer>();
        sptRdr.sortingLayerName = "catridge";
        sptRdr.sprite = sprite;
        rgd2D = gameObject.AddComponent<Rigidbody2D>(); 
    }
    public void show(Vector3 position , Vector2 velocity)
    {
        // Unparenting stops the casing from following the pool's transform while it falls.
        transform.SetParent(null);
        transform.position = position;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        gameObject.SetActive(true);
        rgd2D.isKinematic = false;
        rgd2D.AddForceAtPosition(velocity, transform.position - new Vector3(-1, -1, 0));
        // Remove is found by name, so renaming it breaks the return to the pool.
        Invoke("Remove", lifeTime);
    }
    private void Remove()
    {
        rgd2D.isKinematic = true;
        cartridgeQueue.Enqueue(this);
        transform.SetParent(parent);
        gameObject.SetActive(false);
    }

}
