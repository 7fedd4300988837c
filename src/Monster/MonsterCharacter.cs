/*
 * Controls a monster that, while alive, attacks its spawner's adventurer every attackDelay
 * seconds. If canParalyze is set, each attack also adds a 4-second paralysis effect. Damage lowers
 * its health bar, and at zero it triggers the death animation and a despawn that may leave a drop.
 * Dead monsters drift right with the scene at scene speed / 100 per step.
 */
using System;
using System.Collections;
using Items;
using Systems;
using UI;
using UnityEngine;

namespace Monster
{
    public class MonsterCharacter : MonoBehaviour
    {
        [SerializeField] private float attackDelay = 2.5f;

        [SerializeField] private float maxHealth = 100f;

        [SerializeField] private float attackDmg = 3f;

        [SerializeField] private HealthBar healthBar;
        public bool isFlying;
        public bool canParalyze;

        private Animator _animator;
        private float attackDelta;
        private static readonly int Attack = Animator.StringToHash("Attack");
        private static readonly int IsDead = Animator.StringToHash("IsDead");
        private static readonly int TakeHit = Animator.StringToHash("TakeHit");
        private static readonly int Speed = Animator.StringToHash("Speed");

        public GameObject drop;
        /// <summary>
        /// This is overwritten with maxHealth in Start, which MonsterSpawner calls right after
        /// spawning, so health is set before any hit lands.
        /// </summary>
        private float health = 100f;

        public void Start()
        {
            healthBar.SetBar(1f);
            _animator = GetComponent<Animator>();
            health = maxHealth;
        }

        public void FixedUpdate()
        {
            if (health <= 0f)
            {
                transform.position += new Vector3(GameController.Instance.GetSceneSpeed() / 100, 0f, 0f);
                return;
            }

            // The attack interval is fixed; with attackDelay 2.5 an attack fires after just over
            // 2.5 seconds.
            attackDelta += Time.deltaTime;

            if (attackDelay < attackDelta)
            {
                attackDelta = 0f;
                AttackAdventurer();
            }

            //fly backwards if your to slow
            _animator.SetFloat(Speed, isFlying ? Math.Max(GameController.Instance.GetSceneSpeed(), 1f) : GameController.Instance.GetSceneSpeed());
        }

        public void TakeDamage(float damage)
        {
            // Hits on a dead monster are ignored, so the death sequence starts only once.
            if (health <= 0f)
            {
                return;
            }

            health -= damage;
            healthBar.SetBar(health / maxHealth);
            _animator.SetTrigger(TakeHit);

            if (health <= 0f)
            {
                _animator.SetBool(IsDead, true);
                StartCoroutine(Despawn());
            }
        }

        private void AttackAdventurer()
        {
            var monsterSpawner = GetComponentInParent<MonsterSpawner>();
            var adventurer = monsterSpawner.adventurer;
            // No attack is made against a missing or dead adventurer.
            if (!adventurer || adventurer.health <= 0f)
            {
                return;
            }

            _animator.SetTrigger(Attack);

            adventurer.TakeDamage(attackDmg);
            if (canParalyze)
            {
                // Paralysis reuses PotionStats: a new component is added to this monster and
                // handed to the adventurer, which counts its duration down.
                var paralyze = gameObject.AddComponent<PotionStats>();
                paralyze.paralyze = true;
                paralyze.duration = 4f;
                monsterSpawner.adventurer.applyPotionEffect(paralyze);
            }
        }

        private IEnumerator Despawn()
        {
            yield return new WaitForSeconds(1.5f);
            // Unity destroys the object at the end of the frame, so transform.position is still
            // readable for placing the drop.
            Destroy(gameObject);
            if (drop)
            {
                Instantiate(drop, transform.position, Quaternion.identity);
            }
        }
    }
}
