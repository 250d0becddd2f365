using System;
using System.Reflection;


namespace FormDesigner
{
	public class ResourceAsmFinder
	{
	
		private string CurrentResearchAsm;
		public string[] LocalizedAssembliesNames;

		public ResourceAsmFinder()
		{
		}

		public void Process()
		{
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
			try
			{
				Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly asm in asms)
				{
					foreach (string asmName in LocalizedAssembliesNames)
						if (asm.GetName().Name == asmName)
							try { asm.GetSatelliteAssembly(System.Threading.Thread.CurrentThread.CurrentUICulture); }
							catch (Exception) { }
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Event handler pour les assemblies chargés après l'AppDomain ( le chargement des assemblies ne parvient pas à demander les asms Satellites 
		/// de localisations (*.asm.Ressource) en rentrant par le AssemblyReslove)
		/// </summary>
		private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			try
			{
				string asmName = args.LoadedAssembly.GetName().Name;
				if (!asmName.ToUpper().EndsWith(".RESOURCES"))
					foreach (string asm in LocalizedAssembliesNames)
						if (asmName == asm)
							args.LoadedAssembly.GetSatelliteAssembly(System.Threading.Thread.CurrentThread.CurrentUICulture);
			}
			catch(Exception )
			{
			}
		}

		/// <summary>
		/// Event handler pour les assemblies chargés avant l'AppDomain ( le chargement de l'AppDomain ne parvient pas à demander les asms *.asm.Ressource
		/// de localisations en rentrant dans le AsseblyLoad)
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (args.Name == CurrentResearchAsm)
				return null;

			string AsmName = args.Name;
			AsmName = args.Name;
			int index = AsmName.IndexOf(",");
			if (index != -1)
				AsmName = AsmName.Substring(0, AsmName.IndexOf(","));


			Assembly asm = null;
			try
			{
				string sAsmLoc = args.Name;
				int iCulIndex = sAsmLoc.IndexOf("Culture");
				index = sAsmLoc.IndexOf(",", iCulIndex);
				sAsmLoc = sAsmLoc.Substring(0,iCulIndex) + "Culture=neutral" + sAsmLoc.Substring(index);
				CurrentResearchAsm = sAsmLoc;
				asm = Assembly.Load(sAsmLoc);
				return asm;


			}
			catch
			{
				try
				{
					if (AsmName == System.Reflection.Assembly.GetExecutingAssembly().GetName().Name)
						return System.Reflection.Assembly.GetExecutingAssembly();

					string ExeFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
					ExeFilePath = ExeFilePath.Substring(0, ExeFilePath.LastIndexOf('\\'));
					asm = Assembly.LoadFrom(ExeFilePath + @"\" + AsmName + ".dll");
					return asm;
				}
				catch (Exception)
				{}
			}
			return asm;
		}
	}

}
