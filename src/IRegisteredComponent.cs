using System;

/// <summary>
/// Interface for registered Components to implement to return their registered Type
/// </summary>
public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
