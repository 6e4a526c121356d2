/*
 * Drives a pooled projectile. Awake snapshots the inspector tuning into the underscore fields, and
 * OnEnable restores them, clears the per-shot state, restarts the animation and plays the sound.
 * launch sets the direction and speed, Update recycles the shot after duration seconds, and a
 * trigger with an opposite-tagged shot may cancel it. On a hit, getFinalDamage rolls the damage
 * and the critical flags, and showDamage and showExplosion reuse that roll.
 */
using UnityEngine;


public class Fire : MonoBehaviour {
		
	[Header("Fire Setting")]
	[Range(1, 5)]
	public int level = 1;
	public tk2dSpriteAnimator animator;
	private float volumeSound;
	
	public int damage;
	public float damageRate = 100;
	public int damageHit = 1;
	public float damageHitDelay = 0.1f;
	private int finalDamage;
	private float durationTime;
	public float duration = 0.5f;
	
	public float speed;
	private float speedVX;
	
	[Range(0, 100)]
	public float criticalRate;
	[Range(1.5f, 10)]
	public float criticalMultiple = 1.5f;
	[Range(0, 100)]
	public float superCriticalRate;
	
	public float knockbackRange;
	public float stunDuration;
	public bool isPierceAttack;
	public bool isIgnoreClash;
	public bool isIgnoreGuard;
	public bool isIgnoreDodge;
	
	public bool isCritical;
	public bool isSuperCritical;
	
	[Header("Fire Effect")]
	public Exp hitExp;
	public Exp criticalExp;
	public Exp superCriticalExp;
	public DamagePopup damagePopup;
		
	[Header("Shake Effect")]
	public bool shakeEffect;
	public float shakeDuration;
	public float shakeRichter;
	
	public float direction { get; private set; }
	
	/// <summary>
	/// These keep the Awake-time values so each reuse starts from them, even after getFinalDamage
	/// has overridden knockbackRange and stunDuration.
	/// </summary>
	private int _level;
	private float _damageRate;
	private int _damageHit;
	private float _duration;
	private float _speed;
	private float _criticalRate;
	private float _criticalMultiple;
	private float _knockbackRange;
	private float _stunduration;
	    
	void Awake () {
		InitFire();
	}
	
	void InitFire () {
		volumeSound = audio.volume;
		
		_level = level;
		_damageRate = damageRate;
		_damageHit = damageHit;
		_duration = duration;
		_speed = speed;
		_criticalRate = criticalRate;
		_criticalMultiple = criticalMultiple;
		_knockbackRange = knockbackRange;
		_stunduration = stunDuration;
	}
	
	void OnEnable () {
		EnableFire();
		PlayAnimation();
		PlaySound();
	}
	
	void Update () {
		durationTime += Time.deltaTime;
		if(durationTime >= duration) {
			gameObject.Recycle();
		}
	}
	
	void OnTriggerEnter2D(Collider2D obj) {
		if(obj.gameObject.tag == "FirePlayer" || obj.gameObject.tag == "FireEnemy") {
			if(obj.gameObject.tag != tag) {
				showExplosion(transform);
				// The shot with the lower or equal level is cancelled. A level 2 shot meeting a
				// level 3 shot recycles while the level 3 shot keeps flying; equal levels both
				// vanish unless isIgnoreClash is set.
				if(level <= obj.gameObject.GetComponent<Fire>().level && !isIgnoreClash) {
					gameObject.Recycle();
				}
			}
		}
	}
	
	void EnableFire () {
		// Damage starts at 0 on each reuse; if it stays 0, getFinalDamage returns its floor of 1.
		damage = 0;
		finalDamage = 0;
		durationTime = 0;
		speedVX = 0;
		direction = 0;
		isCritical = false;
		isSuperCritical = false;
		level = _level;
		damageRate = _damageRate;
		damageHit = _damageHit;
		duration = _duration;
		speed = _speed;
		criticalRate = _criticalRate;
		criticalMultiple = _criticalMultiple;
		knockbackRange = _knockbackRange;
		stunDuration = _stunduration;
	}
	
	void PlayAnimation () {
		if(animator != null) {
			animator.StopAndResetFrame();
			animator.Play();
		}
	}
	
	void PlaySound () {
  		if(audio.clip != null) {
			// Mutes the shot when the sound setting is zero, otherwise restores the volume
			// captured in InitFire.
			audio.volume = Data.VolumeSound > 0 ? volumeSound : 0;
    		audio.Play();
		}
	}
	
	Vector3 randomPosition (Transform point, int radius) {
		// Integer Random.Range excludes the upper bound, so the offsets run from -radius to radius
		// - 1.
		return new Vector3(point.position.x + Random.Range(-radius, radius),
						   point.position.y + Random.Range(-radius, radius), 0);
	}
	
	bool randomCritical () {
		isCritical = Random.Range(0f, 100f) < criticalRate ? true : false;
		return isCritical;
	}
	
	bool randomSuperCritical () {
		isSuperCritical = Random.Range(0f, 100f) < superCriticalRate ? true : false;
		return isSuperCritical;
	}
	
	/// <summary>
	/// n is the facing sign: it scales speed, flips the sprite through localScale.x and is kept as
	/// direction. y is an upward force added to the current vertical velocity.
	/// </summary>
	public void launch (float n, float y = 0) {
		speedVX = speed * n;
		direction = n;
		transform.localScale = new Vector3(n, 1, 1);
		rigidbody2D.velocity = new Vector2(speedVX, rigidbody2D.velocity.y);
		rigidbody2D.AddForce(Vector3.up * y);
		
		if(shakeEffect) {
			Level.Shake(shakeDuration, shakeRichter);
		}
	}
	
	public int getDamage () {
		return damage;
	}
	
	public int getFinalDamage () {
		// With damage 100 and damageRate 100, a roll of 90 stays 90, a 1.5 critical makes 135, and
		// a super critical doubles that to 270 and sets knockback 150 and stun 2. A super critical
		// is rolled only after a critical.
		finalDamage = Mathf.CeilToInt(Random.Range(damage * 0.8f, damage));
		
		finalDamage = Mathf.CeilToInt(finalDamage * (damageRate / 100f));
		
		if(randomCritical()) {
			finalDamage = Mathf.CeilToInt(finalDamage * criticalMultiple);
		
			if(randomSuperCritical()) {
				finalDamage = Mathf.CeilToInt(finalDamage * 2);
				knockbackRange = 150;
				stunDuration = 2;
			}
		}
		
		return (finalDamage > 0) ? finalDamage : finalDamage = 1;
	}
	
	/// <summary>
	/// Shows finalDamage from the latest getFinalDamage 75 units above the point, so that call must
	/// come first.
	/// </summary>
	public void showDamage (Transform dmgPoint) {
		if(GameSettings.ShowDamage) {
			damagePopup.Spawn(dmgPoint, dmgPoint.position + new Vector3(0, 75, 0), dmgPoint.rotation).launch(Data.ConvertNumber(finalDamage, true),
												   isCritical, isSuperCritical);
		}
	}
	
	public void showText (Transform textPoint, string text) {
		if(GameSettings.ShowDamage) {
			damagePopup.Spawn(textPoint, textPoint.position + new Vector3(0, 75, 0), textPoint.rotation).launchText(text);
		}
	}
	
	public void showExplosion (Transform expPoint) {
		if(isSuperCritical) {
			superCriticalExp.Spawn(Level.EffectParent, randomPosition(expPoint, 25), expPoint.rotation);
			Level.Shake(0.5f, 20f);
			Level.Vibrate();
		} else if(isCritical) {
			criticalExp.Spawn(Level.EffectParent, randomPosition(expPoint, 25), expPoint.rotation);
		} else {
			hitExp.Spawn(Level.EffectParent, randomPosition(expPoint, 25), expPoint.rotation);
		}
	}
	
	public void remove () {
		// Piercing shots survive hits and are recycled only by Update when their duration ends.
		if(!isPierceAttack) {
			gameObject.Recycle();
		}
	}
}
