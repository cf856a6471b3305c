/*
 * Tracks hit points and handles damage, death, healing and a debug god mode. An accepted
 * DealDamage call starts a cooldown during which more damage is ignored and plays a hit sound
 * chosen by tag. At zero or less health, a Player reloads the active scene, while an Enemy spawns
 * a death effect, fires onDie and is destroyed. Update lets the object named Player toggle god
 * mode with the 1 key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class HasHealth : MonoBehaviour
{
    [SerializeField] private int fullHealth = 8;
    [SerializeField] private int health = 8;
    [SerializeField] private AudioClip enemyHitSoundClip;
    [SerializeField] private AudioClip playerHitSoundClip;
    [SerializeField] private GameObject enemyDieVFX;
    [SerializeField] private float cooldownTime = 1.5f;
    [SerializeField] public bool damageableByBoomerang = false;
    [SerializeField] public bool godMode = false;
    [SerializeField] private float godModeFlickerDuration = 0.2f;
    [SerializeField] private Color godModeFlickerColor = Color.blue;
    [SerializeField] private int godModeLayer = 14;
    private float timeElapsed = 0f;
    private bool isCoolDown = false;
    private SpriteRenderer renderer;
    private int originalLayer;

    public UnityEvent onDie = new UnityEvent();

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        originalLayer = gameObject.layer;
    }

    public int GetHealth() {
        return health;
    }
    
    public int GetFullHealth() {
        return fullHealth;
    }

    public void Update() {
        if (Input.GetKeyDown("1") && gameObject.name == "Player") {
            // toggle god mode with '1'
            godMode = !godMode;
            // Entering god mode sets health to 99 and switches to godModeLayer. Leaving restores
            // the layer and white colour but keeps the raised health.
            if (godMode) {
                health = 99;
                gameObject.layer = godModeLayer;
            } else {
                gameObject.layer = originalLayer;
                renderer.color = Color.white;
            }
        }
        // periodic color flicker when godmode is active
        if (godMode && renderer != null) {
            // The colour alternates every godModeFlickerDuration: with 0.2, the flicker colour
            // shows from 0.0 to 0.2 s and white from 0.2 to 0.4 s.
            bool flickerOn = Mathf.FloorToInt(Time.time / godModeFlickerDuration) % 2 == 0;
            renderer.color = flickerOn ? godModeFlickerColor : Color.white;
        }
    }

    public void DealDamage(int damage) {
        if (!isCoolDown && !godMode) {
            // Each accepted hit restarts the cooldown, so further calls within cooldownTime
            // seconds change nothing.
            StartCoroutine(WaitForCoolDown());
            health -= damage;

            if (gameObject.CompareTag("Player")) {
                if (playerHitSoundClip != null) {
                    AudioSource.PlayClipAtPoint(playerHitSoundClip, Camera.main.transform.position);
                }
            }
            else if (gameObject.CompareTag("Enemy")) {
                if (enemyHitSoundClip != null) {
                    AudioSource.PlayClipAtPoint(enemyHitSoundClip, Camera.main.transform.position);
                }
            }

            if (health <= 0) {
                if (gameObject.CompareTag("Player")) {
                    Camera.main.GetComponent<AudioListener>().enabled = false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }
                else if (gameObject.CompareTag("Enemy")) {
                    Instantiate(enemyDieVFX, gameObject.transform.position, Quaternion.identity);
                    onDie.Invoke();
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Heal(int amount) {
        // Below 70, healing stops at fullHealth; at 70 or more, such as god mode's 99, it adds
        // without a cap. E.g. health 5, full 8, amount 6 gives 8.
        if (health < 70)
            health = System.Math.Min(health + amount, fullHealth);
        else
            health += amount;
    }

    private IEnumerator WaitForCoolDown() {
        isCoolDown = true;
        timeElapsed = 0f;

        // Counts scaled frame time, so the cooldown does not advance while the time scale is 0.
        while (timeElapsed <= cooldownTime) {
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        isCoolDown = false;
    }

    private void OnDisable()
    {
        // Hiding the object stops WaitForCoolDown, so the cooldown is cleared here.
        isCoolDown = false;
    }

    /// <summary>
    /// Sets both current and full health, so later Heal calls cap at this value.
    /// </summary>
    public void SetHealth(int health){
        this.health = health;
        this.fullHealth = health;
    }
}
