using PrivateDradevo;
using PrivateDradevo.SimpleJSON;

namespace PrivateDradevo
{
    /// <summary>
    /// AuthProvider Interface
    /// </summary>
    public interface IAuthProvider
    {
        /// <summary>
        /// Android / iOS
        /// </summary>
        Dradevo.Settings.Platform Platform { get; }
        
        /// <summary>
        /// 인증 공급자 종류 (End User 인지 또는 Wallet 서비스인지)
        /// </summary>
        Dradevo.Settings.AuthProviderType AuthProviderType { get; }
        
        /// <summary>
        /// OAuth clientID (Server 연동용)
        /// </summary>
        string AuthProviderClientID { get; }
        
        /// <summary>
        /// OAuth user ID (End User 인지 식별용)
        /// </summary>
        string AuthProviderID { get; }
        
        /// <summary>
        /// Block Chain Wallet 404 리턴 방지용
        /// </summary>
        int AuthTypeId { get; }
        
        /// <summary>
        /// Block Chain Wallet 404 리턴 방지용
        /// </summary>
        string AuthTypeName { get; }
        
        /// <summary>
        /// The description strings are plain text; this interface enforces no format on them.
        /// </summary>
        string AuthProviderClientIdDesc { get; }
        
        string AuthProviderIdDesc { get; }
        
        /// <summary>
        /// Json is a SimpleJSON node that sits beside the typed properties above.
        /// </summary>
        JSONNode Json { get; }
    }

}
