/*
 * Messages implement this contract, and each exposes a readable and writable string type.
 */
using System;

public interface IMessage
{
    String type { get; set; }
}
