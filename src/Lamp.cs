/*
 * Cycles a lamp through three light states on each interaction and pulses the alpha of the current
 * state's sprite between 0.75 and 1. Interact advances CurrentLight, leaves only the matching lamp
 * object active and plays a click. Update fades the matching SpriteRenderer back and forth at one
 * alpha unit per second. LampsController reads CurrentLight.
 */
using Extra.Cola.Interfaces;
using Obneria.Gameplay.Widgets;
using UnityEngine;

public class Lamp : AbstractInteractable
{
    public int CurrentLight;

    [SerializeField] private GameObject[] _lamps;
    [SerializeField] private QuestSound _click;
    private SpriteRenderer[] _lampImages;
    private float _alpha;
    private float _alphaPlus;

    void Start()
    {
        CurrentLight = 0;
        D.Log("OnClick");
        _lampImages = new SpriteRenderer[_lamps.Length];
        for (int i = 0; i < _lamps.Length; i++)
        {
            _lampImages[i] = _lamps[i].GetComponent<SpriteRenderer>();
        }
        _alpha = 1f;
        _alphaPlus = -1f;
    }

    public override double Value { get; set; }

    public override void Interact()
    {
        D.Log("click");

        CurrentLight++;
        // Wraps after 2, so CurrentLight runs 0, 1, 2, 0. _lamps therefore needs at least three
        // entries.
        if (CurrentLight > 2)
        {
            CurrentLight = 0;
        }

        RefreshLamps(CurrentLight);
        _click.PlaySound();
    }

    void RefreshLamps(int number)
    {
        for (int i = 0; i < _lamps.Length; i++)
        {
            _lamps[i].SetActive(false);
        }

        _lamps[number].SetActive(true);
    }

    void Update()
    {
        _lampImages[CurrentLight].color = new Color(_lampImages[CurrentLight].color.r, _lampImages[CurrentLight].color.g, _lampImages[CurrentLight].color.b, _alpha);
        _alpha = _alpha + _alphaPlus * Time.deltaTime;
        // At either bound, alpha is clamped and the direction reverses, so one sweep from 1 to
        // 0.75 takes about 0.25 s.
        if (_alpha < 0.75f)
        {
            _alpha = 0.75f;
            _alphaPlus = -_alphaPlus;
        }
        if (_alpha > 1f)
        {
            _alpha = 1f;
            _alphaPlus = -_alphaPlus;
        }
    }
}
