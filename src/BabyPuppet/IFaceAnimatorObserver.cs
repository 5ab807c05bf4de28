/*
 * Callbacks for a FaceExpression that is about to play out, about to play in, or has finished
 * playing in.
 */
namespace JaltaRen.BabyPuppet
{
  public interface IFaceAnimatorObserver
  {
    void OnFaceExpressionWillPlayOut( FaceExpression expression );
    void OnFaceExpressionWillPlayIn( FaceExpression expression );
    void OnFaceExpressionDidFinishIn( FaceExpression expression );
  }
}
