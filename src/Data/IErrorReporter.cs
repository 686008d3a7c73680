/*
 * Single-method sink that takes an exception to report.
 */
using System;

namespace ALTENOR.Data
{
    public interface IErrorReporter
    {
        void Report(Exception e);
    }
}
