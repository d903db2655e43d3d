using UnityEngine;

/// <summary>
/// Gives each behaviour instance a random playback speed between minSpeed and maxSpeed.
/// </summary>
public class StartRandomSetting : StateMachineBehaviour
{
	float speed;
	public float minSpeed = 0.9f;
	public float maxSpeed = 1.2f;

	void Awake()
	{
		// Chosen once per instance, so the same animator keeps the same speed each time it enters
		// the state.
		speed = Random.Range(minSpeed, maxSpeed);
	}

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("speed", speed);
	}

	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Always selects transition 1; set every update so it holds after other scripts change it.
		animator.SetInteger("transitionIndex", 1);
	}
}
