namespace Core.Utils
{
	/// <summary>
	/// Pool 로 다시 쓰는 객체. 반납할 때 CleanUp 으로 처음 상태로 돌린다.
	/// </summary>
	public abstract class PooledObject
	{
		/// <summary>
		/// 꺼낼 때 받은 키. 같은 키로 꺼낼 때 다시 쓴다.
		/// </summary>
		internal object poolKey;

		public virtual void CleanUp()
		{
		}
	}
}
