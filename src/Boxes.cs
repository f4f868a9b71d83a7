/*
 * Records each opened box index in a ring of twelve answer slots and invokes _event whenever the
 * digits of _correctSequence sit in consecutive slots, counting across the wrap from the last slot
 * to the first. Start builds the digits and fills the slots, so it must run before any OpenBox
 * call.
 */
using UnityEngine;

public class Boxes : MonoBehaviour
{
    [SerializeField] private string _correctSequence;
    private int[] _correct;

    private int[] _answers;
    /// <summary>
    /// Next slot to write; after the last slot it returns to 0, so the oldest answer is
    /// overwritten.
    /// </summary>
    private int _cursor;
    
    [SerializeField] private UnityEngine.Events.UnityEvent _event;
    
    public void OpenBox(int index)
    {
        D.Log("Open box ", index);
        _answers[_cursor] = index;

        // The match is checked after the new index is stored and before the cursor moves on.
        if (IsCorrectSequence())
        {
            D.Log( "CORRECT!!!!!!!!!!!!!!");
            _event.Invoke();
        }

        _cursor++;

        if (_cursor >= _answers.Length)
        {
            _cursor = 0;
        }
    }

    private bool IsCorrectSequence()
    {
        for (int i = 0; i < _answers.Length; i++)
        {
            // Each slot holding the first digit is tried as a start; the inner loop wraps to slot
            // 0, so a run may straddle the end of the ring.
            if (_answers[i] == _correct[0])
            {
                int correctAnswers = 0;
                int indexAnswers = i;
                for (int j = 0; j < _correct.Length; j++)
                {
                    if (_answers[indexAnswers] == _correct[j])
                    {
                        correctAnswers++;
                    }

                    indexAnswers++;

                    if (indexAnswers >= _answers.Length)
                    {
                        indexAnswers = 0;
                    }
                }

                if (correctAnswers == _correct.Length)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    void Start()
    {
        _correct = new int[_correctSequence.Length];

        for (int i = 0; i <_correct.Length; i++)
        {
            // Subtracting '0' turns each digit character into its number, so "312" gives {3, 1,
            // 2}.
            _correct[i] = _correctSequence[i] - '0';
        }
        
        // The answer slots start empty (-1, which no box has), so only clicked boxes can match.
        _answers = new int[12];
        for (int i = 0; i < _answers.Length; i++)
        {
            _answers[i] = -1;
        }
        _cursor = 0;
    }
}
