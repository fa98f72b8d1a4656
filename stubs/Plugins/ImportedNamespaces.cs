// Stand-in for plug-in namespaces the scripts only import (no type of them is used).
namespace KitchenDebugGUI { internal class Placeholder { } }
namespace KitchenMods { internal class Placeholder { } }
namespace mayingtydat { internal class Placeholder { } }
namespace P31RestKit { internal class Placeholder { } }
