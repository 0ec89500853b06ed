/*
 * Keeps a process-wide registry of Command objects, filled by reflection from every loaded
 * assembly and from each one loaded later. Initialize starts this: each assembly's exported
 * concrete Command subclasses are instantiated and added, skipping any FullName already present,
 * and CommandsAdded follows. Commands are found by Name, which several may share, or by FullName,
 * and are run through Command.Run. TryExecute picks among same-named commands using the currently
 * visible controls.
 */
namespace Peltaro.Cmd {
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Text;
  using System.Windows.Forms;

  using Peltaro.Cistalk;
  using Peltaro.Windows.Forms;

  public static class Commands {
    #region P: CommandsAdded

    /// <summary>
    /// Raised after the commands of a loaded assembly have been added.
    /// </summary>
    public static event EventHandler CommandsAdded;

    #endregion P: CommandsAdded

    //========================================= METHODS

    #region M: Initialize

    public static void Initialize() {
      // The handler is attached before the scan so no assembly loaded in between is missed; one
      // loaded in that gap may be scanned twice, but Add keeps only the first command per
      // FullName.
      AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
      Assembly[] alAssemblies = AppDomain.CurrentDomain.GetAssemblies();
      foreach (Assembly assembly in alAssemblies) {
        AddCommands(assembly);
      }
    }

    #endregion M: Initialize

    #region E: CurrentDomain_AssemblyLoad

    private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args) {
      AddCommands(args.LoadedAssembly);
    }

    #endregion E: CurrentDomain_AssemblyLoad

    #region M: AddCommands

    /// <summary>
    /// Creates one instance of every exported Command subclass that is not abstract. Each one
    /// needs a public parameterless constructor, or Activator throws.
    /// </summary>
    private static void AddCommands(Assembly assembly) {
      Type typeBase = typeof(Command);
      Type[] types = assembly.GetExportedTypes();
      List<Command> newCommands = null;
      // All instances are created before any is registered, so if one constructor throws, none of
      // this assembly's commands are registered.
      foreach (Type type in types) {
        if (type != typeBase && !type.IsAbstract && typeBase.IsAssignableFrom(type)) {
          if (newCommands == null) {
            newCommands = new List<Command>();
          }
          newCommands.Add((Command)Activator.CreateInstance(type));
        }
      }

      // CommandsAdded fires with the assembly as sender whenever at least one command type was
      // found, even if Add dropped them all as duplicates.
      if (newCommands != null) {
        foreach (Command newCommand in newCommands) {
          Add(newCommand);
        }
        if (CommandsAdded != null) {
          CommandsAdded(assembly, EventArgs.Empty);
        }
      }
    }

    #endregion M: AddCommands

    #region M: Add

    /// <summary>
    /// Linear search by FullName; the first registered command with a given FullName wins and later
    /// ones are dropped silently.
    /// </summary>
    private static void Add(Command command) {
      foreach (Command cmd in _commands) {
        if (cmd.FullName == command.FullName) {
          return;
        }
      }
      _commands.Add(command);
    }

    #endregion M: Add

    #region P: Items

    /// <summary>
    /// Returns the live registry list, not a copy, so changes by callers affect every lookup.
    /// </summary>
    public static List<Command> Items {
      get {
        return _commands;
      }
    }

    #endregion P: Items

    //========================================= FIND COMMANDS

    #region F: _commands

    private static List<Command> _commands = new List<Command>();

    #endregion F: _commands


    #region M: FindCommands

    /// <summary>
    /// Exact, case-sensitive match on Name, in registration order; an empty list, never null, when
    /// nothing matches.
    /// </summary>
    public static List<Command> FindCommands(string name) {
      List<Command> matches = new List<Command>();

      foreach (Command command in _commands) {
        if (command.Name == name) {
          matches.Add(command);
        }
      }
      return matches;
    }

    #endregion M: FindCommands

    #region M: FindCommandFullName

    public static Command FindCommandFullName(string fullname) {
      foreach (Command command in _commands) {
        if (command.FullName == fullname) {
          return command;
        }
      }
      return null;
    }

    #endregion M: FindCommandFullName


    #region M: GetCommand

    /// <summary>
    /// Looks up by the CLR full name of T; returns null if absent and throws InvalidCastException
    /// if the command stored under that name is not a T.
    /// </summary>
    public static T GetCommand<T>() where T : Command {
      return (T)FindCommandFullName(typeof(T).FullName);
    }

    #endregion M: GetCommand

    //========================================= EXECUTE

    #region M: Execute

    public static Exception Execute<T>(params object[] args) where T : Command {
      return ExecuteFullName(typeof(T).FullName, args);
    }

    /// <summary>
    /// Among the commands whose GetProperties accepts the visible controls, the one with the
    /// longest FullName is chosen. Two candidates of that longest length count as ambiguous and
    /// nothing runs.
    /// </summary>
    public static void TryExecute(string uiName, object[] args) {
      List<Command> commands = FindCommands(uiName);
      if (commands.Count == 0) {
        return;
      }

      // find most specialized command object:
      Command selectedCommand = null;
      bool ambiguous = false;
      List<Control> visibleCtls = GuiHelper.GetVisibleControls();
      // Example: candidates with FullName lengths 10, 10, 15 in that order select the first 10,
      // flag ambiguity on the second, then 15 replaces it and clears the flag, so it runs. In the
      // order 15, 10, 10 the shorter ones are ignored. Commands whose GetProperties returns false
      // never count.
      foreach (Command command in commands) {

        if (command.GetProperties(visibleCtls)) {
          if (selectedCommand == null) {
            selectedCommand = command;
          }
          else {
            if (selectedCommand.FullName.Length == command.FullName.Length) {
              ambiguous = true;
            }
            else if (selectedCommand.FullName.Length < command.FullName.Length) {
              selectedCommand = command;
              ambiguous = false;
            }
          }
        } // if command
      } // foreach command

      if (ambiguous) {
        Log.Error("command target not resolved ({0})", uiName);
        return;  // ambiguous
      }
      // When no candidate accepts the visible controls nothing runs and nothing is logged; the
      // result of ExecuteFullName is dropped.
      if (selectedCommand != null) {
        ExecuteFullName(selectedCommand.FullName, args);
      }
    }

    /// <summary>
    /// Returns whatever Run returns; an unknown full name is logged and returned as an
    /// UnexpectedException rather than thrown.
    /// </summary>
    public static Exception ExecuteFullName(string fullname, params object[] args) {
      Log.Trace(fullname, args.Length);
      Command command = FindCommandFullName(fullname);
      if (command == null) {
        Log.Error("Command '{0}' not found.", fullname);
        return new UnexpectedException(Because.NotImplemented);
      }

      return command.Run(args);
    }

    #endregion M: Execute

    #region M: GetCommandList

    /// <summary>
    /// One line per UI name: the name, a tab, then the comma-separated full names of its commands;
    /// a name with no commands ends right after the tab. Whole lines are sorted, so the order
    /// follows the UI names.
    /// </summary>
    public static string[] GetCommandList() {
      List<String> commands = new List<string>();

      foreach (string uiName in CistalkSystem.CommandUis.CmdUiNames) {
        StringBuilder line = new StringBuilder();
        List<Command> fnames = FindCommands(uiName);

        string[] fullnames = new string[fnames.Count];
        for (int j = 0; j < fnames.Count; j++) {
          fullnames[j] = fnames[j].FullName;
        }

        line.Append(uiName);
        line.Append('\t');
        line.Append(string.Join(", ", fullnames));

        commands.Add(line.ToString());
      }
      commands.Sort();
      string[] retval = new string[commands.Count];
      commands.CopyTo(retval);
      return retval;
    }

    #endregion M: GetCommandList

  }
}
