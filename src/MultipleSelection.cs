using System;
using System.ComponentModel;
using FormDescriptorNameSpace;
using PropertyDescriptorNameSpace;

namespace FormDesigner
{
	/// <summary>
	/// Classe de gestion de la sélection multiple de FormControlElement
	/// Elle retourne un object factice contenant dans son champs FormControl un objet
	/// dynamique généré par MultipleSelection.DetermineSelection().
	/// </summary>
	public class MultipleSelection
	{
		/// <summary>
		/// Holds the outer emitted object; its FormControl property carries the inner object with
		/// the shared properties. It stays null until Elements is set.
		/// </summary>
		[CategoryAttribute("CategoryFormElement")]
		public object Selection;

		private FormDocumentDescriptor form;
		public FormDocumentDescriptor Form
		{
			get { return form; }
			set { form = value; }
		}

		private FormControlElementCollection elements;
		public FormControlElementCollection Elements
		{
			get { return elements; }
			set 
			{ 
				elements = value;
				// The first element is the reference whose properties and values seed the wrapper,
				// so the collection must not be empty; every assignment rebuilds both emitted
				// types from scratch.
				RefFormControl = elements[0].FormControl;
				DetermineSelection();
			}
		}
				
		/// <summary>
		/// Snapshot of Selection taken after each sync; UpdateElements compares against it to find
		/// which properties were edited.
		/// </summary>
		private object InitialSelection;
		/// <summary>
		/// The first element's FormControl; it fixes which properties are candidates and supplies
		/// the values shown.
		/// </summary>
		private FormControl RefFormControl;


		public MultipleSelection()
		{
		}

		private void DetermineSelection()
		{
			System.Reflection.Emit.ILGenerator ilGenerator;


			//------------ ObjectWrapper ----------
			System.AppDomain myDomain = System.Threading.Thread.GetDomain();
			System.Reflection.AssemblyName myAsmName = new System.Reflection.AssemblyName();
			myAsmName.Name = "DynamicAssembly";
			// Run-only access keeps the emitted types in memory without saving them; each call
			// defines a new assembly.
			System.Reflection.Emit.AssemblyBuilder myAsmBuilder = myDomain.DefineDynamicAssembly(myAsmName,System.Reflection.Emit.AssemblyBuilderAccess.Run);
			System.Reflection.Emit.ModuleBuilder module = myAsmBuilder.DefineDynamicModule("Module",false);

			// FormControl
			System.Reflection.Emit.TypeBuilder objectWrapper = module.DefineType("MultipleSelectionFormControlProperty");

			System.Type attributeType = typeof(TypeConverterAttribute);
			System.Type[] typeConvParams = {typeof(System.Type)};
			System.Reflection.ConstructorInfo attribConstructorInfo = attributeType.GetConstructor(typeConvParams);
			System.Reflection.Emit.CustomAttributeBuilder attribCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(attribConstructorInfo, new object[]{typeof(CustomExpandableObjectConverter)});
			objectWrapper.SetCustomAttribute(attribCstmBuilder);


			try
			{
				// véritable valeur de la propriété
				string formControl = "formControl";
				// Private backing store that the emitted FormControl accessors read and write.
				System.Reflection.Emit.FieldBuilder fbObjValue = objectWrapper.DefineField(formControl, typeof(object), System.Reflection.FieldAttributes.Private);

				// définition de la propriété Value
				System.Reflection.Emit.PropertyBuilder formControlProp = objectWrapper.DefineProperty("FormControl",System.Reflection.PropertyAttributes.HasDefault, typeof(object), new System.Type[]{});

				// ajout éventuel d'un attribut attribution de la propriété
				System.Type attCat = typeof(CategoryAttribute);

				// défini ici le constructeur a utilisé
				System.Type[] attParams = {typeof(string)};
				// CategoryAttribute(string) is the constructor that the attribute builder below
				// invokes with the category name.
				attribConstructorInfo = attCat.GetConstructor(attParams);

				// défini également les paramètres du constructeur
				string categoryName = "CategoryFormElement";
				// ajoute l'attribut
				attribCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(attribConstructorInfo, new object[]{categoryName});
				if (attribCstmBuilder != null)
					formControlProp.SetCustomAttribute(attribCstmBuilder);

                // type de l'attribut de la propriété
                System.Type attrType = typeof(TypeConverterAttribute);
                // défini ici le paramètre a utiliser pour l'attribut, dans ce cas le constructeur de l'attribut
                // prend le paramètre de type Type
                System.Type[] attrParams = { typeof(System.Type) };

                // défini le constructeur a utilisé par l'attribut, ici le constructeur prenant un paramètre de type type en paramètre
                // et définit le type de ce paramètre
                attribConstructorInfo = attrType.GetConstructor(attrParams);

                // défini les paramètres a passer au constructeur de l'attribut : ici un type
                attribCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(attribConstructorInfo, new object[] { typeof(FormControlConverter) });

                // définit l'attribut
                formControlProp.SetCustomAttribute(attribCstmBuilder);




				// get accessor
				System.Reflection.Emit.MethodBuilder getFormControl = objectWrapper.DefineMethod("GetFormControl", System.Reflection.MethodAttributes.Public, typeof(object), new System.Type[]{});
				// Getter body: load this, read the backing field, return it.
				ilGenerator = getFormControl.GetILGenerator();
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldfld, fbObjValue);
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ret);

				// set accessor
				System.Reflection.Emit.MethodBuilder setFormControl = objectWrapper.DefineMethod("SetFormControl", System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Virtual, null, new System.Type[]{typeof(object)});
				// Setter body: load this and the incoming value, then store the value into the
				// backing field.
				ilGenerator = setFormControl.GetILGenerator();
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Stfld, fbObjValue);
				ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ret);

				// Binding the accessors to the PropertyBuilder is what makes them appear as a
				// FormControl property to reflection and TypeDescriptor.
				formControlProp.SetGetMethod(getFormControl);
				formControlProp.SetSetMethod(setFormControl);


			}
			catch (Exception exc)
			{
				// Build errors are swallowed; CreateType still runs on whatever was defined, and
				// the later lookup of FormControl by name depends on it existing.
				string s = exc.Message;
			}

			// créé un type à partir de notre classe définie
			System.Type objType = objectWrapper.CreateType();
			// crée une instance de notre classe
			Selection = Activator.CreateInstance(objType);



			//------------ ObjectFormControlWrapper ----------
			System.AppDomain ocObjFCDomain = System.Threading.Thread.GetDomain();
			System.Reflection.AssemblyName ocObjFCAsmName = new System.Reflection.AssemblyName();
			ocObjFCAsmName.Name = "DynamicAssembly2";
			System.Reflection.Emit.AssemblyBuilder ocObjFCAsmBuilder = ocObjFCDomain.DefineDynamicAssembly(ocObjFCAsmName,System.Reflection.Emit.AssemblyBuilderAccess.Run);
			System.Reflection.Emit.ModuleBuilder ocObjFCModule = ocObjFCAsmBuilder.DefineDynamicModule("Module2",false);



			// FormControl
			System.Reflection.Emit.TypeBuilder objectFCWrapper = ocObjFCModule.DefineType("MultipleSelectionFormControl");

			System.Type attrFCType = typeof(TypeConverterAttribute);
			System.Type[] attrFCParams = {typeof(System.Type)};
			attribConstructorInfo = attrFCType.GetConstructor(attrFCParams);
			// The inner type carries FormControlConverter at type level, the same converter placed
			// on the outer FormControl property.
			System.Reflection.Emit.CustomAttributeBuilder attrFCCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(attribConstructorInfo, new object[]{typeof(FormControlConverter)});
			objectFCWrapper.SetCustomAttribute(attrFCCstmBuilder);

			try
			{

				// Candidate properties come only from the reference control; a property that
				// exists on other elements but not on the first one is never considered.
				System.ComponentModel.PropertyDescriptorCollection attributes = System.ComponentModel.TypeDescriptor.GetProperties(RefFormControl);
				foreach (System.ComponentModel.PropertyDescriptor desc in attributes)
				{
					// on vérifie que l'attribut est présent dans tous les controles
					bool okTous = true;
					// Each element, the reference included, is checked through reflection on its
					// concrete type, so a property reported by TypeDescriptor but not declared as
					// a public CLR property excludes that name.
					foreach (FormControlElement ctrl in elements)
					{
						FormControl fc = ctrl.FormControl;

						if (fc.GetType().GetProperty(desc.Name) == null)
						{
							okTous = false;
							break;
						}

					}

					if (okTous)
					{

						try
						{
							// on définit la propriété
							// véritable valeur de la propriété
							string name = desc.Name;
							// Lower-cases the first letter to name the backing field, so Location
							// becomes location.
							name = name.Substring(0,1).ToLower() + name.Substring(1);

							// The field and property take the descriptor's PropertyType, so values
							// copied from the real controls fit without conversion.
							System.Reflection.Emit.FieldBuilder fbProperty = objectFCWrapper.DefineField(name, desc.PropertyType, System.Reflection.FieldAttributes.Private);

							// définition de la propriété Value
							System.Reflection.Emit.PropertyBuilder prop = objectFCWrapper.DefineProperty(desc.Name, System.Reflection.PropertyAttributes.HasDefault, desc.PropertyType, new System.Type[]{});

							// ajout éventuel d'attributs sur la propriété
							foreach (Attribute attr in desc.Attributes)
							{

								// Takes the attribute's first public constructor and assumes it
								// accepts the single value passed below.
								System.Reflection.ConstructorInfo constructor = attr.GetType().GetConstructors()[0];
								System.Reflection.ParameterInfo[] constructorParams = constructor.GetParameters();


                                attribCstmBuilder = null;
								// Only PropertyOrderAttribute and BrowsableAttribute are copied
								// onto the wrapper property; every other attribute on the source
								// property is dropped.
								if (attr is PropertyOrderAttribute)
								{
									PropertyOrderAttribute poa = ((PropertyOrderAttribute)attr);
									int order = poa.Order;
									
									attribCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(constructor, new object[]{order});
								}
								if (attr is BrowsableAttribute)
								{
									bool browsable = ((BrowsableAttribute)attr).Browsable;
									attribCstmBuilder = new System.Reflection.Emit.CustomAttributeBuilder(constructor, new object[]{browsable});
								}
								if (attribCstmBuilder != null)
									prop.SetCustomAttribute(attribCstmBuilder);
							}

							// get accessor
							System.Reflection.Emit.MethodBuilder get = objectFCWrapper.DefineMethod("Get" + desc.Name, System.Reflection.MethodAttributes.Public, desc.PropertyType, new System.Type[]{});
							ilGenerator = get.GetILGenerator();
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldfld, fbProperty);
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ret);

							// set accessor
							System.Reflection.Emit.MethodBuilder set = objectFCWrapper.DefineMethod("Set" + desc.Name, System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Virtual, null, new System.Type[]{desc.PropertyType});
							ilGenerator = set.GetILGenerator();
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Stfld, fbProperty);
							ilGenerator.Emit(System.Reflection.Emit.OpCodes.Ret);

							prop.SetGetMethod(get);
							prop.SetSetMethod(set);

						}
						catch (Exception exc2)
						{
							// A failure here skips only this property; the loop goes on with the
							// next descriptor.
							string s = exc2.Message;
						}
					}

				}


			}
			catch (Exception exc)
			{
				string s = exc.Message;
			}

			// créé un type à partir de notre classe définie
			objType = objectFCWrapper.CreateType();
			// crée une instance de notre classe
			object obj = Activator.CreateInstance(objType);


			// Places the inner object into the outer wrapper through reflection, because the
			// FormControl property exists only on the emitted type.
			Selection.GetType().GetProperty("FormControl").SetValue(Selection, obj, null);
			// Values must be copied into the fresh object before the snapshot is taken, so the
			// initial state matches what is shown.
			UpdateSelection();
			UpdateInitialSelection();

		}

		
		private void UpdateInitialSelection()
		{
			// InitialSelection is passed by ref so that FormDescriptor.Clone can replace the
			// snapshot with one built from Selection.
			FormDescriptor.Clone(ref InitialSelection, Selection);
		}

		public void UpdateSelection()
		{
			// The inner object is reached through TypeDescriptor because its type is known only at
			// run time.
			object FormControl = System.ComponentModel.TypeDescriptor.GetProperties(Selection)["FormControl"].GetValue(Selection);
			System.ComponentModel.PropertyDescriptorCollection FormControlDescs = System.ComponentModel.TypeDescriptor.GetProperties(FormControl);

			foreach (System.ComponentModel.PropertyDescriptor p in FormControlDescs)
			{
				// Every inner property was defined from a reference descriptor of the same name,
				// so this lookup finds a match.
				object val = System.ComponentModel.TypeDescriptor.GetProperties(RefFormControl)[p.Name].GetValue(RefFormControl);
				System.ComponentModel.TypeDescriptor.GetProperties(FormControl)[p.Name].SetValue(FormControl, val);
			}

			// Re-snapshots so that values pulled in from the reference do not count as edits.
			UpdateInitialSelection();
		}

		public void UpdateElements()
		{
			object FormControl            = System.ComponentModel.TypeDescriptor.GetProperties(Selection)["FormControl"].GetValue(Selection);
			// The descriptor comes from Selection's type but is applied to InitialSelection, so
			// the snapshot must be of that same emitted type.
			object InitialFormControl     = System.ComponentModel.TypeDescriptor.GetProperties(Selection)["FormControl"].GetValue(InitialSelection);

			System.ComponentModel.PropertyDescriptorCollection FormControlDescs = System.ComponentModel.TypeDescriptor.GetProperties(FormControl);

			foreach (System.ComponentModel.PropertyDescriptor p in FormControlDescs)
			{
				System.ComponentModel.PropertyDescriptor rp = System.ComponentModel.TypeDescriptor.GetProperties(InitialFormControl)[p.Name];
				object InitialValue = rp.GetValue(InitialFormControl);
				object val = p.GetValue(FormControl);

				// Only properties whose value differs from the snapshot are written back;
				// unchanged ones keep each element's own value.
				bool Equals = FormDescriptor.Equals(InitialValue,val);

				// Location is moved by the same offset rather than copied, so the selected
				// controls keep their positions relative to each other.
				if (!Equals && p.Name == "Location")
				{
					System.Drawing.Point InitialLocation = System.Drawing.Point.Empty;
					System.Drawing.Point NewLocation = System.Drawing.Point.Empty;

					if (InitialValue is System.Drawing.Point)
						InitialLocation = (System.Drawing.Point)InitialValue;
					if (val is System.Drawing.Point)
						NewLocation = (System.Drawing.Point)val;

					// Offset is the new value minus the initial one, for example (15,18) minus
					// (10,20) gives (5,-2); an element at (100,50) then moves to (105,48).
					System.Drawing.Point ShiftLocation = new System.Drawing.Point(NewLocation.X - InitialLocation.X, NewLocation.Y - InitialLocation.Y);

					foreach (FormControlElement c in Elements)
					{
						System.ComponentModel.PropertyDescriptorCollection desc = System.ComponentModel.TypeDescriptor.GetProperties(c.FormControl);

						object o = desc[p.Name].GetValue(c.FormControl);
						System.Drawing.Point EndPoint = System.Drawing.Point.Empty;
						if (o is System.Drawing.Point)
						{
							EndPoint = (System.Drawing.Point)o;
							EndPoint.Offset(ShiftLocation.X, ShiftLocation.Y);
							desc[p.Name].SetValue(c.FormControl, EndPoint);
						}
						else
						{
							// A non-Point value is written back unchanged.
							desc[p.Name].SetValue(c.FormControl, o);
						}
					}
				}
				else if (!Equals)
				{

					// Any other changed property gets the same new value on every element.
					foreach (FormControlElement c in Elements)
					{
						System.ComponentModel.PropertyDescriptorCollection desc = System.ComponentModel.TypeDescriptor.GetProperties(c.FormControl);
						desc[p.Name].SetValue(c.FormControl, p.GetValue(FormControl));
					}
				}
			}

			// Elements are refreshed only after all properties have been written, each receiving
			// the form.
			foreach (FormControlElement c in Elements)
			{
				c.UpdateControlWithFormControlElement(form);
			}

			// Resets the snapshot to the applied values, so the next call detects only later
			// edits.
			UpdateInitialSelection();
			return;

		}
	}


}
