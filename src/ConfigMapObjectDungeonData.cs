/*
 * Uses every field and the Init parsing of ConfigMapObjectData unchanged. It only adds a separate
 * type.
 */
using UnityEngine;

public class ConfigMapObjectDungeonData:ConfigMapObjectData {
}
