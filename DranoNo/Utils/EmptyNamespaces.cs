// Namespaces that CustomContent/AcidBase/ACidBaseControler.cs imports but takes nothing from;
// they hold no types.
namespace DranoNo.Utils.Math { }
namespace DranoNo.ViewModels.Selects { }
namespace UnityViewService.Dependency { }
