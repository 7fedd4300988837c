/*
 * Drives a fighter that runs with the scene, attacks the monster held by its parent MonsterSpawner
 * on a timer, takes damage, and despawns after dying. Potions handed to it through Interact are
 * kept in a list. Each physics step first counts their durations down and drops expired ones. It
 * then rebuilds attack damage, attack speed, crit chance and paralysis from base values,
 * multiplied by every active potion. The health bar and animation are refreshed each frame from
 * health.
 */
using System.Collections;
using System.Collections.Generic;
using Items;
using Systems;
using UI;
using UnityEngine;

namespace Character
{
    public class Adventurer : MonoBehaviour, PlayerInteractable
    {
        /// <summary>
        /// These values are passed to prefabs.PlayAnimation to choose the animation.
        /// </summary>
        private const int Idle = 0;
        private const int Running = 1;
        private const int Death = 2;
        private const int Stun = 3;
        private const int Attack = 4;
        /// <summary>
        /// attackDelta grows by deltaTime times attackSpeed, so with attackSpeed 1 an attack fires
        /// after just over 2.5 seconds, and with 2 after about 1.25.
        /// </summary>
        private const float attackDelay = 2.5f;
        private const float maxHealth = 100f;

        public GameObject effects;
        public GameObject effectElement;

        [SerializeField] private HealthBar healthBar;
        [SerializeField] private GameObject stunEffect;

        /// <summary>
        /// TakeDamage can drive this below zero, and it is capped at maxHealth only when healing.
        /// </summary>
        public float health = maxHealth;

        public SPUM_Prefabs prefabs;

        private Renderer _stunRenderer;

        private float attackDelta;

        private float attackDamage = 8f;

        private float attackSpeed = 1f;

        private const float critDamageMultiplier = 2.5f;

        private float critChance = 0.05f;

        /// <summary>
        /// This is recomputed every physics step from the active potions, and while it is true the
        /// attack timer does not advance.
        /// </summary>
        private bool paralyzed;

        /// <summary>
        /// Holds the PotionStats components whose effects are active, and their duration fields are
        /// decremented in place.
        /// </summary>
        private readonly ArrayList potionEffects = new ArrayList();

        public void Start()
        {
            healthBar.SetBar(1f);
            _stunRenderer = stunEffect.GetComponent<Renderer>();
            _stunRenderer.enabled = false;
        }

        public void Update()
        {
            // Once dead, the health bar stays empty and the death animation keeps playing.
            if (health <= 0f)
            {
                healthBar.SetBar(0f);
                prefabs.PlayAnimation(Death, 0.5f);
                return;
            }

            healthBar.SetBar(health / maxHealth);
            // Running animation speed follows scene speed; for example, scene speed 3 plays it at
            // 0.3.
            prefabs.PlayAnimation(Running, 0.1f * GameController.Instance.GetSceneSpeed());
        }

        public void FixedUpdate()
        {
            if (health <= 0f)
            {
                // A dead body drifts right at scene speed / 100 per step, the same rate ItemScript
                // moves items.
                transform.position += new Vector3(GameController.Instance.GetSceneSpeed() / maxHealth, 0f, 0f);
                return;
            }

            var deltaTime = Time.deltaTime;
            // Durations expire before stats are rebuilt, so an expired potion no longer counts in
            // this step.
            handlePotionDuration(deltaTime);
            applyEffectsOnStats();

            //if stunned show effect
            _stunRenderer.enabled = paralyzed;

            if (!paralyzed)
            {
                // Paralysis freezes the timer rather than resetting it, so the attack resumes from
                // where it stopped.
                attackDelta += deltaTime * attackSpeed;
            }

            if (attackDelay < attackDelta)
            {
                attackDelta = 0f;
                AttackEnemy();
            }
        }

        public GameObject Interact(GameObject interactable)
        {
            if (!interactable)
            {
                return null;
            }
            var potionStats = interactable.GetComponent<PotionStats>();
            if (potionStats != null && health > 0f)
            {
                Debug.Log("APPLYING POTION EFFECT");
                applyPotionEffect(potionStats);
                return null;
            }
            // Returns null when a potion is taken; otherwise it returns the same object, for
            // example a non-potion or any item while dead.
            return interactable;
        }

        public void TakeDamage(float damage)
        {
            health -= damage;
            if (health <= 0f)
            {
                prefabs.EditChk = false;
                // The object is removed 20 seconds after death, and until then FixedUpdate keeps
                // moving the body.
                StartCoroutine(Despawn());
            }
        }

        private IEnumerator Despawn()
        {
            yield return new WaitForSeconds(20f);
            Destroy(gameObject);
        }

        public void AttackEnemy()
        {
            // Targets whatever monster the enclosing MonsterSpawner currently holds, and does
            // nothing when there is none.
            var monsterSpawner = GetComponentInParent<Monster.MonsterSpawner>();
            if (monsterSpawner.monster != null)
            {
                prefabs.PlayAnimation(Attack, 0.5f);
                // Random.Range(0.01, 1) compared against the base 0.05 gives about (0.05 − 0.01) /
                // 0.99 ≈ 4% crit chance, and a crit deals 8 × 2.5 = 20 damage.
                if (Random.Range(0.01f, 1f) < critChance)
                {
                    monsterSpawner.monster.TakeDamage(attackDamage * critDamageMultiplier);
                }
                else
                {
                    monsterSpawner.monster.TakeDamage(attackDamage);
                }
            }
        }

        private void applyEffectsOnStats()
        {
            // Stats are reset to base each step so multipliers do not compound across steps; two
            // potions with attackMultiplier 1.5 give 8 × 1.5 × 1.5 = 18 damage.
            attackDamage = 8f;
            attackSpeed = 1f;
            critChance = 0.05f;


            var paralyze = false;
            var antiParalyze = false;

            foreach (PotionStats potion in potionEffects)
            {
                // A value of -1 means the potion leaves this stat unchanged.
                if (potion.attackSpeed != -1f)
                {
                    attackSpeed *= potion.attackSpeed;
                }

                if (potion.attackMultiplier != -1f)
                {
                    attackDamage *= potion.attackMultiplier;
                }

                if (potion.paralyze)
                {
                    paralyze = true;
                }

                if (potion.antiParalyze)
                {
                    antiParalyze = true;
                }

                if (potion.critChanceMultiplier != -1f)
                {
                    critChance *= potion.critChanceMultiplier;
                }
            }

            // Any anti-paralysis potion overrides every paralysis effect.
            paralyzed = paralyze && !antiParalyze;
        }

        //reduces the duration of the potion effect and removes it if duration <= 0
        private void handlePotionDuration(float deltaTime)
        {
            // Expired entries are collected first because the list cannot be changed while it is
            // being enumerated.
            var toRemove = new ArrayList();

            foreach (PotionStats potion in potionEffects)
            {
                potion.duration -= deltaTime;
                if (potion.duration < 0f)
                {
                    toRemove.Add(potion);
                }
            }

            foreach (PotionStats potionStats in toRemove)
            {
                // Removes the icon created in applyPotionEffect.
                Destroy(potionStats.effectElement);
                potionEffects.Remove(potionStats);
            }
        }

        public void applyPotionEffect(PotionStats potion)
        {
            // Healing happens once, on application, and is capped at maxHealth; for example, heal
            // 30 at health 85 gives 100.
            if (potion.heal != -1f)
            {
                health += potion.heal;
                if (health > maxHealth)
                {
                    health = maxHealth;
                }
            }

            // The PotionStats component itself is stored, so its duration field is the one that
            // counts down.
            potionEffects.Add(potion);
            
            // Each active potion gets an icon under effects that shows the potion's sprite.
            potion.effectElement = Instantiate(effectElement, effects.transform);
            potion.effectElement.SetActive(true);
            potion.effectElement.GetComponent<SpriteRenderer>().sprite = potion.GetImage();
        }
    }
}
