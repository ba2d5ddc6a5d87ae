/*
 * Exposes a single call, GetPorts, returning port names as strings.
 */
using System;
using System.Collections.Generic;

namespace TeldeLor.Api
{
    public interface IUsbPortEnumerator
    {
        List<String> GetPorts();       
    }
}
