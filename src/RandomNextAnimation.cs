/*
 * Picks a weighted random transition when an animator state is entered: Awake turns the weights
 * into running sums, and each entry draws a number up to the total and writes the 1-based index of
 * the chosen weight to the "transitionIndex" integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomNextAnimation : StateMachineBehaviour
{
    int count;
    float[] probabilitiesSum;
    public List<float> probabilities = new List<float>();

    void Awake()
    {
        count = probabilities.Count;
        if (count <= 0) return;

        probabilitiesSum = new float[count];
        probabilitiesSum[0] = probabilities[0];
        for (int i = 1; i < count; i++)
        {
            probabilitiesSum[i] = probabilitiesSum[i - 1] + probabilities[i];
        }
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnState(animator);
    }

    void OnState(Animator animator)
    {
        if (count <= 0) return;

        // With weights 1 and 3 the sums are 1 and 4; a draw of 2.5 is first below 4, so index is 1
        // and transitionIndex becomes 2.
        float rand = Random.Range(0.0f, probabilitiesSum[count - 1]);
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            if (rand < probabilitiesSum[i])
            {
                index = i;
                break;
            }
        }

        animator.SetInteger("transitionIndex", index + 1);

    }
}
