/*
 * Interface for a component that reports the base class Type it is registered under.
 */
using System;
using UnityEngine;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
