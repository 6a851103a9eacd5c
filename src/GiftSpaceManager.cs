/*
 * Drives the gift scene. It rebuilds a shoe model from the current shoe and skin, lets kicks play
 * numbered animator states and speed up the spin, and bursts physics coins out in a timed
 * coroutine. A second coroutine counts the coin text up to coinAmount. Reset must run before
 * reuse, because it restores the shoe's kinematic body, clears coins and stops both coroutines.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class GiftSpaceManager : MonoSingleton<GiftSpaceManager>
{
    public Animator animator;
    public GameObject coinPrefab;
    public Transform coinFolder;
    public Vector3 coinForce;
    public Vector3 coinSpawnOfset;  
    public float coinSpray;
    public float coinSpin;
    public TextMeshPro coinText;
    public int coinAmount;

    public Transform shoeFolder;
    
    public spin3D spin;

    public ParticleSystem particle;

    private int _coinCounter;
    
    public void ExplodeCoins() {
        StartCoroutine(ExplodeCoinsCoroutine());
        // Started by name so UpdateAmount can stop it by name; Unity's StopCoroutine(string) only
        // stops coroutines started that way.
        StartCoroutine("TextCoroutine");
    }

    IEnumerator ExplodeCoinsCoroutine() {
        // Spawns 75 coins, one every 0.035 s, about 2.6 s in all. Each coin gets a light haptic, a
        // random offset inside the sphere scaled by coinSpawnOfset, and an impulse of random spray
        // plus coinForce.
        int counter = 75;
        var delay = new WaitForSeconds(.035f);

        while (counter > 0) {
            GameObject newCoin = Instantiate(coinPrefab, coinFolder);
            newCoin.SetActive(true);
            HapticsManager.Shake(HapticsManager.Type.ImpactLight);
            newCoin.transform.localPosition = Vector3.Scale(Random.insideUnitSphere, coinSpawnOfset);
            newCoin.transform.localRotation = Quaternion.Euler(Random.insideUnitSphere*360);


            Rigidbody rb = newCoin.GetComponent<Rigidbody>();

            rb.AddForce(Random.insideUnitSphere * coinSpray + coinForce, ForceMode.Impulse);
            rb.AddTorque(Random.insideUnitSphere * coinSpin);

            counter--;

            yield return delay;            
        }
    }

    public void Kick(int kickCounter) {
        animator.enabled = true;
        // The state name is built from the counter, so 2 plays "GiftSpaceKick2". Each kick adds
        // -25 to the spin's z speed.
        animator.Play("GiftSpaceKick"+(kickCounter));
        spin.speed += new Vector3(0,0,-25);
    }

    public void DisableKinematicRigidbodyOnShoe() {
        shoeFolder.GetComponent<Rigidbody>().isKinematic = false;
        animator. enabled = false;
    }

    public void Reset() {
        shoeFolder.Clear();
        GameObject shoe = Instantiate(ProgressManager.GetShoe().GetSafeShoePrefab(false), shoeFolder);
        shoe.transform.ResetLocal();
        shoe.GetComponent<ShoeModel>().ApplySkin(ProgressManager.GetPreferredShoeSkin(ProgressManager.GetShoe()), true);
        shoe.SetLayer(LayerMask.NameToLayer("GiftSpace"), true);
        coinFolder.Clear();
        animator.Rebind();
        animator.enabled = false;
        _coinCounter = 0;
        // Stops coin spawning and the text count, and _coinCounter is zeroed so the next count
        // starts from 0.
        StopAllCoroutines();
        spin.speed = new Vector3(0, 0, 0);
        shoeFolder.GetComponent<Rigidbody>().isKinematic = true;
    }

    public void UpdateAmount() {
        StopCoroutine("TextCoroutine");
        StartCoroutine("TextCoroutine");
    }
    
    /// <summary>
    /// Mathf.Lerp clamps t at 0, so the text holds at the start value for the first 0.75 s and then
    /// rises over 1 s. From 0 to 100 it shows 50 at 1.25 s. If coinAmount is not above the counter,
    /// the loop never runs and the text is untouched.
    /// </summary>
    IEnumerator TextCoroutine() {
        var timeToComplete = 1.75f;
        var startFrom = _coinCounter;
        while (_coinCounter < coinAmount) {
            timeToComplete -= Time.deltaTime;
            if (timeToComplete < 0) { timeToComplete = 0; }
            _coinCounter = (int)Mathf.Lerp(startFrom, coinAmount, (1 - timeToComplete));
            coinText.text = "<sprite=2>" + _coinCounter;
            yield return null;
        }
    }

    public void HapticFeedback() {
        HapticsManager.Shake(HapticsManager.Type.ImpactHeavy);
    }

    public void ShowKickParticles() {
        particle.Play();
        HapticFeedback();
    }
}
