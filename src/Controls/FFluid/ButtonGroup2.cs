/*
 * Exposes the group's child controls as an enumerable, hiding the inherited Controls member.
 */
using Fluid.Controls;
using System.Collections.Generic;

namespace Close.controls.FFluid
{
    internal class ButtonGroup2 : ButtonGroup
    {
        public new IEnumerable<FluidControl> Controls { get => GetControls(); }
    }
}
