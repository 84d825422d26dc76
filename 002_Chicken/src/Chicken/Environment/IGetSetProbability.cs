/*
 * Contract for objects exposing a readable and writable float probability.
 */
using System;

namespace Chicken.Environment
{
    public interface IGetSetProbability
    {
        float Probability { get; set; }
    }
}
