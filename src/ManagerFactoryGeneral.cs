/*
 * A concrete IManagerFactory subclass that adds no members of its own.
 */
using UnityEngine;

public class ManagerFactoryGeneral : IManagerFactory
{

} // ManagerFactoryGeneral
