/*
 * Keeps one queue of casings that share a single sprite. Init must run before AddCartridge, which
 * reuses a queued casing or builds a new one with a three-second lifetime, then shows it at the
 * given point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CartridgeManager : MonoBehaviour {

    private Queue<Cartridge> cartridgeQueue;

    private Sprite cartridgeSprite;
	
	public void Init(Sprite pCartridgeSprite)
    {
        cartridgeSprite = pCartridgeSprite;
        cartridgeQueue = new Queue<Cartridge>();
    }

    public void AddCartridge(Vector3 position, Vector2 velocity)
    {
        Cartridge cartridge = null;
        if (cartridgeQueue.Count <= 0)
        {
            GameObject cartridgeGO = new GameObject();
            cartridge = cartridgeGO.AddComponent<Cartridge>();
            cartridge.Init(cartridgeQueue, cartridgeSprite, 3.0f, this.transform);
            // show unparents the casing again, so this parent holds only while the casing sits in
            // the pool.
            cartridge.transform.SetParent(this.transform);
            cartridge.show(position , velocity);
        }
        else
        {
            cartridge = cartridgeQueue.Dequeue();
            cartridge.show(position, velocity);
        }
        
    }
}
