// Stand-in for the namespaces the scripts only import (JsonFx, Vectrosity, ActivityPlayer, bbv state machine, dnar, Prime31, BugSense).
namespace JsonFx.Json { public class Placeholder { } }
namespace Vectrosity { public class Placeholder { } }
namespace ActivityPlayer { public class Placeholder { } }
namespace bbv.Common.StateMachine { public class Placeholder { } }
namespace bbv.Common.StateMachine.Events { public class Placeholder { } }
namespace jp.cyberrex.dnar.android { public class Placeholder { } }
namespace jp.cyberrex.dnar.model { public class Placeholder { } }
namespace Prime31 { public class Placeholder { } }
namespace BugSense { public class Placeholder { } }
