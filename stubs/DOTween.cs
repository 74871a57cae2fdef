// Stand-in for DOTween: SnowBall.cs names its namespace and calls nothing of it.
namespace DG.Tweening
{
}
