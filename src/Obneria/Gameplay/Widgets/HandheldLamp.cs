/*
 * Moves a lamp beam through a dark room. Each frame a point travels along an ellipse or along a
 * closed path of transforms, and four darkness strips are sized around a 5 by 5 hole at that
 * point, with the light placed in its centre. Trigger stops the motion and starts a one-time
 * scare. Start may send an analytics event for the current quest step.
 */
using DG.Tweening;
using Extra.Acme.Helpers;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Obneria.Gameplay.Widgets {
 public partial class HandheldLamp : MonoBehaviour
 {
  [SerializeField] private Patterns _pattern;
  [SerializeField] private SpriteRenderer _darkness;
  [SerializeField] private SpriteRenderer _screamer;
  [SerializeField] private QuestSound _screamerSound;
  [SerializeField] private AnimationCurve _darknessAnimation;
  [SerializeField] private AnimationCurve _screamerAnimation;
  [SerializeField] private Transform _light;
  [SerializeField] private Transform _top;
  [SerializeField] private Transform _bottom;
  [SerializeField] private Transform _left;
  [SerializeField] private Transform _right;
  [SerializeField] private Transform[] _path;
  [SerializeField] private Color _color = Color.black;
  [SerializeField, Range(0, 2)] private float _speedMultiplier = 1;
  [SerializeField] private float _width = 15.8f;
  [SerializeField] private float _height = 20 * .96f;
  [SerializeField] private float _size = 5.05f;
  private bool _screamed;
  private bool _trigger;
  private float _time;

  private void AnimateDarkness()
  {
   _darkness.gameObject.Activate();
   _darkness.color = new Color(0, 0, 0, 0);
   // Fades the full darkness overlay in over 1 s, then chains to AnimateScreamer.
   _darkness.DOColor(Color.black, 1).SetEase(_darknessAnimation).OnComplete(AnimateScreamer);
  }

  /// <summary>
  /// Treats distance as an angle in radians on an ellipse with x radius 2.5 and y radius 5; one lap
  /// takes 2π / _speedMultiplier seconds.
  /// </summary>
  public Vector2 GetCosSinCoordinate(float distance)
  {
   float x = Mathf.Cos(distance) * 2.5f;
   float y = Mathf.Sin(distance) * 5;
   
   return new Vector2(x, y);
  }

  public Vector2 GetPathCoordinate(float distance)
  {
   // Only the fraction is used: 1.3 maps to 30% of the way around the closed loop.
   distance %= 1;

   Transform previousPoint = _path[0];
   float previousDistance = 0;
   
   // This first pass sums the perimeter, including the closing segment from the last point back to
   // the first.
   for(int i = 1; i < _path.Length + 1; i++)
   {
    Transform currentPoint = _path[i % _path.Length];
    
    previousDistance += Vector2.Distance(previousPoint.position, currentPoint.position);
    previousPoint = currentPoint;
   }

   previousPoint = _path[0];
   float targetDistance = previousDistance * distance;
   previousDistance = 0;
   
   // This pass finds the segment where the running length passes the target and interpolates along
   // it. With four points on a unit square the perimeter is 4, so distance 0.3 gives target 1.2,
   // which lands 0.2 along the second segment.
   for(int i = 1; i < _path.Length + 1; i++)
   {
    Transform currentPoint = _path[i % _path.Length];
    
    previousDistance += Vector2.Distance(previousPoint.position, currentPoint.position);
    if (previousDistance > targetDistance)
    {
     Vector3 delta = currentPoint.position - previousPoint.position;
     float currentDistance = previousDistance - delta.magnitude;
     float segmentDistance = targetDistance - currentDistance;

     return previousPoint.position + delta.normalized * segmentDistance;
    }
    previousPoint = currentPoint;
   }
   
   // Reached e.g. when all points coincide and the perimeter is 0.
   return new Vector2();
  }

  public void Trigger()
  {
   // Calling this again resumes the motion, but _screamed keeps the scare from replaying.
   _trigger = !_trigger;
  }

  public void DeactivateAll()
  {
   _top.gameObject.Deactivate();
   _bottom.gameObject.Deactivate();
   _left.gameObject.Deactivate();
   _right.gameObject.Deactivate();
   _light.gameObject.Deactivate();
  }

  [SerializeField]
  private string _numbelLevel;
  [SerializeField]
  private string _numbelStep;
  [SerializeField]
  private string _nameStep;
  [Inject] private Extra.AudioManagers.AudioPlayer _source;
  [SerializeField] private AudioClip _audioClip;

  void Start() {
   
   // The level number in the event comes from the action list that LoadLevel fills, not from
   // _numbelLevel, which only enables sending.
   if (_numbelLevel != string.Empty)
   {
    Extra.Acme.ActionList.Instance._listTrueAction.Add(_numbelStep);
    string actionJson = 
     "{" +
     "\"Level_number\":" + 
     "{" +
     "\"" + Extra.Acme.ActionList.Instance._numberlevel +  "\"" + ":" +
     "{" +
     "\"" + _numbelStep + "\"" + ":" +
     "\"" + _nameStep + "\"" +
     "}" +
     "}" +
     "}";
    Debug.Log(actionJson);
    Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.Action, actionJson);
   }
  }

  // Update is called once per frame
  void Update() {
   if (_trigger)
   {
    if (_screamed)
     return;
    _screamed = true;
    AnimateDarkness();
   } 
   else 
   {
    _time += Time.deltaTime;

    float distance = _time * _speedMultiplier;

    Vector2 finishCoordinates = new Vector2();

    switch(_pattern)
    {
     case Patterns.CosSin:
      finishCoordinates = GetCosSinCoordinate(distance);
      break;
     case Patterns.Path:
      finishCoordinates = GetPathCoordinate(distance);
      break;
    }
    
    // The top strip spans from y + 2.5 up to _height / 2; with the default 19.2 and the point at
    // the origin it is 7.1 tall, centred at 6.05.
    float currentHeight = _height * .5f - 2.5f - finishCoordinates.y;
    
    _top.transform.localScale = new Vector3(_width, currentHeight);
    _top.transform.localPosition = new Vector3(0, currentHeight * .5f + finishCoordinates.y + 2.5f);

    // The bottom strip takes what remains after the 5-unit hole, reaching down to -_height / 2.
    currentHeight = _height - 5 - currentHeight;
    
    _bottom.transform.localScale = new Vector3(_width, currentHeight);
    _bottom.transform.localPosition = new Vector3(0, -currentHeight * .5f + finishCoordinates.y - 2.5f, 0);

    // _left covers x + 2.5 to _width / 2 and _right covers -_width / 2 to x - 2.5, both 5.25 tall
    // at the point's height, so together they close the sides of the hole.
    float currentWidth = _width * .5f - 2.5f - finishCoordinates.x;
    _left.transform.localScale = new Vector3(currentWidth, 5.25f);
    _left.transform.localPosition = new Vector3(currentWidth * .5f + finishCoordinates.x + 2.5f, finishCoordinates.y, 0);
    
    currentWidth = _width - 5 - currentWidth;
    _right.transform.localScale = new Vector3(currentWidth, 5.25f);
    _right.transform.localPosition = new Vector3(-currentWidth * .5f + finishCoordinates.x - 2.5f, finishCoordinates.y, 0);
    
    _light.transform.localPosition = new Vector3(finishCoordinates.x, finishCoordinates.y);
   }
   
  }

  enum Patterns
  {
   CosSin,
   Path,
  }
 }
}
