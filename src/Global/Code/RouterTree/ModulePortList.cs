/*
 * Declares a serializable list of IModulePort items, with T restricted to ModulePort types.
 */
using System;
using System.Collections.Generic;

namespace torneTec.HostCoreServer.HWSystem.Frame
{
    [Serializable]
    internal class ModulePortList<T> : List<IModulePort> where T : ModulePort
    {

    }
}
