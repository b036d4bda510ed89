namespace PrivateDradevo.Callback
{
    /// <summary>
    /// NativeBradge 결과에 대한 인터페이스
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// 결과 코드
        /// </summary>
        int Status { get; }
        
        /// <summary>
        /// 요청에 대한 CallbackID
        /// </summary>
        string CallbackId { get; }
        
        /// <summary>
        /// 지속 콜백 여부
        /// 
        /// true 인 경우는 지속적으로 listener가 수신
        /// false 인 경우는 한번 받으면 곧바로 종료 (단일 요청에 대한 응답을 처리하기 위한 callback 으로만 사용됨)
        /// </summary>
        bool IsKeepCallback { get; }
        
        /// <summary>
        /// 요청 Method 이름
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// 원본 응답 문자열
        /// </summary>
        string RawResult { get; }
    }
    
    /// <summary>
    /// NativeCallback에서 Result 를 처리하기 위한 delegate
    /// </summary>
    public delegate void DradevoDelegate<T>(T result) where T : IResult;
}
