/*
 * Drives a computer-controlled fighter with two countdowns checked every frame. One countdown
 * picks a movement; the other picks an attack, block or throw against the enemy taken from
 * CharacterMaster in Awake. While a movement runs, the fighter hops in its direction whenever it
 * is grounded. SetXLimits sets the allowed x range, and both limits start at 0 until it is called.
 */
using UnityEngine;

public class BattleAI : MonoBehaviour {
	CharacterMaster cMaster;
	CharacterMotor cMotor;
	[SerializeField]
	CharacterMaster enemy;

	bool moving;
	float moveTimer;
	Vector2 moveDir;

	float nXLimit;
	float pXLimit;

	float moveDecTimer;
	float lastJumpTimer;
	float distanceToEnemy;
	float xPosition;
	float actionTimer;
	Vector2 jumpDir;

	// Use this for initialization
	void Awake(){
		cMaster = GetComponent<CharacterMaster> ();
		enemy = cMaster.enemy;
		cMotor = GetComponent<CharacterMotor> ();
	}
	void Start () {
		actionTimer = Random.Range (0.5f, 1.5f);
	}

	// Update is called once per frame
	void Update () {
		moveDecTimer -= Time.deltaTime;
		if (moveDecTimer < 0) {
			DecideMovement ();
		}

		actionTimer -= Time.deltaTime;
		if (actionTimer < 0){
			DecideAction ();
		}

		if (moving) {
			if (moveTimer > 0) {
				moveTimer -= Time.deltaTime;
				// Jumps are how the AI travels; a jump waits until IsGrounded is true, and after
				// each one 0.35 seconds must pass before the next.
				if(lastJumpTimer < 0){
					if (cMaster.IsGrounded()){
						cMaster.Jump (moveDir);
						lastJumpTimer = 0.35f;
					}
				}else {
					lastJumpTimer-=Time.deltaTime;
				}
			} else {
				moving = false;
			}
		}
	}

	void DecideAction(){
		distanceToEnemy = DistanceToEnemy ();
		if (enemy.IsAttacking () || enemy.IsPrepping ()) {
			// Random.Range with ints excludes its upper bound, so it draws 0 to 2 and two draws in
			// three act; the AI checks again after 0.2 seconds.
			if (!cMotor.IsBlocking() && Random.Range(0,3)<2){
				cMaster.PrepareAction (Vector2.zero);
			}
			actionTimer = 0.2f;
		} else if (distanceToEnemy < 2f) {
			// Within 2 units, each of three directions is equally likely, and the next action
			// waits 0.8 seconds.
			int actionType = Random.Range(0,3);
			if (actionType == 0) {
				cMaster.PrepareAction (Vector2.left);
			} else if (actionType == 1) {
				cMaster.PrepareAction (Vector2.up);
			} else if (actionType == 2) {
				cMaster.PrepareAction (Vector2.down);
			}
			actionTimer = 0.8f;
		} 
		else if (distanceToEnemy < 7f && cMaster.javs > 0) {
			cMaster.PrepareThrow (true);
			actionTimer = 0.8f;
		}else {
			actionTimer = 0.2f;
		}
	}

	void DecideMovement(){
		distanceToEnemy = DistanceToEnemy ();
		xPosition = cMaster.tr.position.x;
		// Being outside the x limits overrides every other choice and sends the fighter back
		// inside for 0.2 to 0.5 seconds.
		if (xPosition < nXLimit) {
			Move (Vector2.right, Random.Range (0.2f, 0.5f));
		} else if (xPosition > pXLimit) {
			Move (Vector2.left, Random.Range (0.2f, 0.5f));
		} else if (distanceToEnemy > 4f) {
			Move (cMotor.dir * Vector2.left, Random.Range (0.2f, 0.5f));
		} else if (Random.Range (0, 4) == 0) {
			Stay (Random.Range (0.1f, 1.5f));
		} else if (distanceToEnemy < 1f) {
			// When the fighter is closer than 1 unit, the sign of xPosition times -dir picks which
			// way to step.
			if ((xPosition * -cMotor.dir) < 0) {
				Move (cMotor.dir * Vector2.left, Random.Range (0.1f, 0.5f));
			} else {
				Move (cMotor.dir * Vector2.right, Random.Range (0.1f, 0.5f));
			}
		} else if (enemy.IsAttacking() || enemy.IsPrepping()){
			Move (cMotor.dir*Vector2.right, 0.5f);
		}else {
			Move (cMotor.dir*Vector2.left, 0.5f);
		}
	}

	void Move(Vector2 _dir, float _dur){
		moving = true;
		moveTimer = _dur;
		// Setting the decision timer to the same duration makes the next DecideMovement happen as
		// this movement ends.
		moveDecTimer = _dur;
		moveDir = _dir;
		cMaster.SetPrefVelocity (_dir * 0.1f);
	}

	void Stay(float _dur){
		moving = false;
		moveDecTimer = _dur;
	}

	float DistanceToEnemy(){
		return Mathf.Abs (enemy.tr.position.x - cMaster.tr.position.x);
	}
	float RelDistanceToEnemy(){
		return (enemy.tr.position.x - cMaster.tr.position.x);
	}
		
	public void Freeze(){
		return;
	}

	public void SetXLimits(float n, float p){
		nXLimit = n;
		pXLimit = p;
	}
}
