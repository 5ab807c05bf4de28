/*
 * Bobs the object up and down around where it started and rocks it about z. Both are sine waves of
 * the time since the object started. Each wave has its own amplitude, period and phase, with the
 * phase given as a fraction of a cycle.
 */
using UnityEngine;
using SagoUtils;

namespace JaltaRen.Bath
{
  public class TubFoam : MonoBehaviour
  {
    #region implementation
    #endregion

    #region on scene
    void Start()
    {
      // The rest position is captured once; any later outside move is overwritten on the next
      // Update.
      StartPoint = Transform.position;
    }

    void Update()
    {
      ElapsedTime += Time.deltaTime;
      UpdateBob();
      UpdateRock();
    }
    #endregion

    #region config
    [SerializeField, Range(0, 0.1f)]
    [Header("Bob")]
    public float BobAmplitude;

    [SerializeField, Range(0.5f, 5)]
    public float BobPeriod;

    [SerializeField, Range(-1, 1)]
    public float BobPhase;

    [SerializeField, Range(1, 10)]
    [Header("Rock")]
    public float RockAmplitude;

    [SerializeField, Range(0.5f, 5)]
    public float RockPeriod;

    [SerializeField, Range(-1, 1)]
    public float RockPhase;
    #endregion

    #region private
    private float ElapsedTime { get; set; }
    private void UpdateBob()
    {
      // Example: BobPhase 0.25, BobPeriod 2 and time 0 give an angle of π/2, so full height; at
      // time 1 it is 0.75 of a cycle, so full depth.
      var phaseAngle = TAU * (BobPhase + ElapsedTime / BobPeriod);
      var position = BobAmplitude * Mathf.Sin(phaseAngle) * Vector3.up;
      Transform.position = StartPoint + position;
    }

    private void UpdateRock()
    {
      var phaseAngle = TAU * (RockPhase + ElapsedTime / RockPeriod);
      // RockAmplitude is in degrees.
      var euler = RockAmplitude * Mathf.Sin(phaseAngle) * Vector3.forward;
      // Assigning the whole euler vector also resets any x or y rotation to zero each frame.
      Transform.localEulerAngles = euler;
    }

    public Transform Transform
    {
      get
      {
        if (!m_Transform)
        {
          m_Transform = GetComponent<Transform>();
        }
        return m_Transform;
      }
    }

    private Vector3 StartPoint { get; set; }
    private const float TAU = 2 * Mathf.PI;
    private Transform m_Transform = null;
    #endregion
  }
}
