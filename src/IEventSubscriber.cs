/*
 * Base for the subscriber interfaces, each returning a cached hash code.
 */
using System;

public interface IEventSubscriber 
{
	Int32 GetCachedHashCode();
}
