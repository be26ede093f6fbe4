using System;
using System.Collections.Generic;

namespace Launcher.Core
{
    /// <summary>
    /// Performs the registered update steps in order and tells its listeners after each one.
    /// </summary>
    public class UpdateRunner
    {
        private readonly List<IUpdateStep> _steps = new List<IUpdateStep>();

        public event EventHandler<IUpdateStep> PerformedStep;

        public void Register(IUpdateStep step)
        {
            _steps.Add(step);
        }

        public void PerformSteps()
        {
            foreach (IUpdateStep step in _steps)
            {
                step.Update();
                PerformedStep?.Invoke(this, step);
            }
        }
    }
}
