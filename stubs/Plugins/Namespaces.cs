// Stand-in for SDK namespaces that the scripts only name in a using directive.
namespace UnityEngine.Advertisements { }
namespace UnityEngine.Events { }
namespace UnityEngine.SocialPlatforms { }
namespace com.adjust.sdk { }
namespace NesterovskyBros.UI { }
namespace BranchSDK { }
